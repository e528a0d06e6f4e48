/*
 * Concatenates docs, writing each in order with the same indent, state, width and flat flag. The
 * flattened width is the children's total, computed once through Lazy on first request and then
 * reused, so later changes to a mutable backing collection are not counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    class CompositeDoc : Doc
    {
        readonly Lazy<int> _flattenedWidth;

        public CompositeDoc(IEnumerable<Doc> docs)
        {
            Docs = docs;
            _flattenedWidth = new Lazy<int>(CalculateFlattenedWidth);
        }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            foreach (var doc in Docs)
            {
                doc.Write(builder, indent, state, maxWidth, flat);
            }
        }

        private int CalculateFlattenedWidth()
        {
            return Docs.Sum(d => d.FlattenedWidth());
        }

        public IEnumerable<Doc> Docs { get; }

        public override int FlattenedWidth()
        {
            return _flattenedWidth.Value;
        }
    }
}
