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
            var current = 0;

            // Counts back to the last newline to find the current column: every character
            // on the current line counts, whitespace included.
            for (int i = builder.Length - 1; i >= 0; i--)
            {
                var ch = builder[i];

                if (ch == '\n')
                {
                    break;
                }

                current++;
            }

            // Continuation lines are indented to that column in addition to the current indent.
            Doc.Write(builder, indent + current, state, maxWidth, flat);
        }
    }
}
