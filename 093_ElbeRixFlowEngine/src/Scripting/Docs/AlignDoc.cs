/*
 * Writes its inner doc indented to the column where it starts, ActualIndent plus LineWidth,
 * ignoring the indent it is given. For example, 4 + 6 gives indent 10, so inner line breaks line
 * up under its first character.
 */
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class AlignDoc : Doc
    {
        readonly Doc _inner;

        public AlignDoc(Doc inner)
        {
            _inner = inner;
        }

        public override int FlattenedWidth()
        {
            return _inner.FlattenedWidth();
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            _inner.Write(
                builder,
                state.ActualIndent + state.LineWidth,
                state,
                maxWidth,
                flat
            );
        }
    }
}
