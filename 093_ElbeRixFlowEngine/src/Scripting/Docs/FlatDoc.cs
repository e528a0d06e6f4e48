/*
 * Writes the wrapped document in flat mode whatever flag the caller passes, and reports the inner
 * document's flattened width unchanged.
 */
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class FlatDoc : Doc
    {
        readonly Doc _inner;

        public FlatDoc(Doc inner)
        {
            _inner = inner;
        }

        public override int FlattenedWidth()
        {
            return _inner.FlattenedWidth();
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            // Forcing true here also reaches any nested GroupDoc, whose flat || wouldFit then
            // stays true.
            _inner.Write(
                builder,
                indent,
                state,
                maxWidth,
                flat: true
            );
        }
    }
}
