/*
 * Line break for the pretty-printer. In flat mode it writes one space or nothing, depending on the
 * flag. Otherwise it writes a newline and indent spaces, then sets the state's line width to 0 and
 * its actual indent to that indent, which AlignDoc reads.
 */
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class LineDoc : Doc
    {
        readonly bool _keepWhenFlattening;

        public LineDoc(bool keepWhenFlattening)
        {
            _keepWhenFlattening = keepWhenFlattening;
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            if (flat)
            {
                if (_keepWhenFlattening)
                {
                    builder.Append(' ');
                }
            }
            else
            {
                builder.AppendLine();
                builder.Append(' ', indent);
                state.LineWidth = 0;
                state.ActualIndent = indent;
            }
        }

        public override int FlattenedWidth()
        {
            return 1;
        }
    }
}
