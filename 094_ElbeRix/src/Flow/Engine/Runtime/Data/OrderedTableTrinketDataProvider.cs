/*
 * Wraps a self-filtering provider that supports ordering, and serves readers that the inner
 * provider sorts by the stored order-by clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    internal class OrderedTableTrinketDataProvider : SecondaryTableTrinketDataProvider {
        private readonly List<IOrderByClause> _orderByClauses;

        public OrderedTableTrinketDataProvider(SelfFilteredTableTrinketDataProvider inner, IEnumerable<IOrderByClause> orderByClauses)
            : base(inner) {
            // Checked before the clauses are stored, so an inner provider without ordering support
            // fails here with ArgumentException rather than later when a reader is requested.
            if (!inner.SupportsOrdering) throw new ArgumentException("This provider can only be created with providers that supports ordering.");
            // The clauses are copied once, so the caller's sequence is enumerated only here.
            this._orderByClauses = orderByClauses.ToList();
        }

        private SelfFilteredTableTrinketDataProvider SelfFilteredInner {
            get { return (SelfFilteredTableTrinketDataProvider) Inner; }
        }


        public override ITableTrinketReader GetReader() {
            return SelfFilteredInner.GetOrderedReader(_orderByClauses);
        }
    }
}
