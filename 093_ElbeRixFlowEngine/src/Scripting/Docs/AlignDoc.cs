using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    public class AlignDoc : WrappingDoc
    {
        public AlignDoc(Doc doc) : base(doc)
        {
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            var current = -1;

            // Counts back to the last newline to find the current column: the first character
            // always counts, later trailing characters only when non-whitespace.
            for (int i = builder.Length - 1; i >= 0; i--)
            {
                var ch = builder[i];

                if (ch == '\n')
                {
                    break;
                }

                if (current < 0 || !char.IsWhiteSpace(ch))
                {
                    current++;
                }
            }

            // Continuation lines are indented to that column in addition to the current indent.
            Doc.Write(builder, indent + current, state, maxWidth, flat);
        }
    }
}
