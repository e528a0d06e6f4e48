/*
 * Writes the wrapped document flat when it is already in flat mode, or when its flattened width
 * fits in the rest of the current line.
 */
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class GroupDoc : Doc
    {
        readonly Doc _inner;

        public GroupDoc(Doc inner)
        {
            _inner = inner;
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            // The test is strict. Inner width 20 at column 50 with maxWidth 80 fits, because 70 <
            // 80. Width 30 gives 80 and does not fit.
            bool wouldFit = _inner.FlattenedWidth() + state.LineWidth < maxWidth;
            _inner.Write(
                builder,
                indent,
                state,
                maxWidth,
                flat: flat || wouldFit
            );
        }

        public override int FlattenedWidth()
        {
            return _inner.FlattenedWidth();
        }
    }
}
