/*
 * Passes its inner doc an indent raised by a fixed amount, so line breaks written inside start
 * further right. The flattened width is the inner doc's, unchanged.
 */
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class IndentDoc : Doc
    {
        readonly Doc _inner;
        readonly int _indent;

        public IndentDoc(int indent, Doc inner)
        {
            _indent = indent;
            _inner = inner;
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            _inner.Write(builder, indent + _indent, state, maxWidth, flat);
        }

        public override int FlattenedWidth()
        {
            return _inner.FlattenedWidth();
        }
    }
}
