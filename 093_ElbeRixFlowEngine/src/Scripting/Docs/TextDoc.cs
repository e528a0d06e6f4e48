/*
 * Literal text document that appends its string unchanged in either mode and reports the string's
 * length as its flattened width.
 */
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class TextDoc : Doc
    {
        readonly string _text;

        public TextDoc(string text)
        {
            _text = text;
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            builder.Append(_text);
            // Advancing LineWidth keeps current the column that GroupDoc's fit check reads.
            state.LineWidth += _text.Length;
        }

        public override int FlattenedWidth()
        {
            return _text.Length;
        }
    }
}
