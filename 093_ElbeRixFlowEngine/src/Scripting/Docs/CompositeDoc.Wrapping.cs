/*
 * Concatenates docs: Write passes the same indent, state, width and flat flag to each doc in turn.
 * FlattenedWidth sums the children's widths again on every call, and a lazy sequence is
 * re-enumerated each time.
 */
using System.Collections.Generic;
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    /// <summary>
    /// Implements a document that concatenates a document.
    /// </summary>
    public class CompositeDoc : Doc
    {
        private readonly IEnumerable<Doc> _docs;

        public CompositeDoc(IEnumerable<Doc> docs)
        {
            _docs = docs;
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            foreach (var doc in _docs)
            {
                doc.Write(builder, indent, state, maxWidth, flat);
            }
        }

        public override int FlattenedWidth()
        {
            var temp = 0;

            foreach (var doc in _docs)
            {
                temp += doc.FlattenedWidth();
            }

            return temp;
        }
    }
}
