/*
 * Wraps a provider that filters itself and hands out readers that apply a fixed list of order-by
 * clauses. The sorting is left to the inner provider's GetOrderedReader. The constructor rejects
 * inner providers that do not support ordering.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    class OrderedTableTrinketDataProvider : SecondaryTableTrinketDataProvider {
        private readonly List<IOrderByClause> _orderByClauses;

        public OrderedTableTrinketDataProvider(SelfFilteredTableTrinketDataProvider inner, IEnumerable<IOrderByClause> orderByClauses) : base(inner) {
            if (!inner.SupportsOrdering) {
                throw new System.ArgumentException("This provider can only be created with providers that supports ordering.");
            }
            // The clauses are copied, so later changes to the caller's sequence do not affect
            // ordering.
            _orderByClauses = orderByClauses.ToList();
        }

        /// <summary>
        /// Counts the stacked secondary layers: over a plain provider this returns 1, and over an
        /// inner provider of depth 1 it returns 2.
        /// </summary>
        public override int GetDepth() {
            var secondaryInner = Inner as SecondaryTableTrinketDataProvider;
            if (secondaryInner == null) {
                return 1;
            }
            return secondaryInner.GetDepth() + 1;
        }

        private SelfFilteredTableTrinketDataProvider SelfFilteredInner
        {
            // The cast depends on Inner being the SelfFilteredTableTrinketDataProvider passed to
            // the constructor.
            get { return (SelfFilteredTableTrinketDataProvider)Inner; }
        }

        public override async ValueTask<ITableTrinketReader> GetReader() {
            return await SelfFilteredInner.GetOrderedReader(_orderByClauses);
        }
    }
}
