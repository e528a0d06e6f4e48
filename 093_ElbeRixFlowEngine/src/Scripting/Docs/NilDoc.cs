/*
 * Empty document that writes nothing and has zero width. Its constructor is private, so it is
 * shared through the single Instance.
 */
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class NilDoc : Doc
    {
        NilDoc()
        {
        }

        internal static NilDoc Instance { get; } = new NilDoc();

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            // no-op
        }

        public override int FlattenedWidth()
        {
            return 0;
        }
    }
}
