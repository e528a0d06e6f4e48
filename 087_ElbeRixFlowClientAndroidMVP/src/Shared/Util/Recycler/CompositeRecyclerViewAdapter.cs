using AndroidX.RecyclerView.Widget;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    internal class CompositeRecyclerViewAdapter : ComposableRecyclerViewAdapter
    {
        /// <summary>
        /// The inner adapters, in constructor order; their start positions in the combined list are
        /// computed from the current item counts by CurrentStarts.
        /// </summary>
        private readonly List<ComposableRecyclerViewAdapter> _adapters;
        public CompositeRecyclerViewAdapter(params ComposableRecyclerViewAdapter[] inners)
        {
            // Position lookups and notifications recompute the starts from the current item
            // counts.
            _adapters = inners.ToList();
            // Each inner adapter reports its changes shifted by its current start, so local
            // positions reach the outer notifyee as combined positions.
            _adapters.ForEach(a => a.SetNotifyee(new RangeShiftedNotifyee(() => CurrentStarts().First(c => c.Item1 == a).Item2, this)));
        }

        public override int ItemCount => _adapters.Sum(a => a.ItemCount);

        /// <summary>
        /// Running sum of item counts, e.g. counts 3, 0 and 5 give starts 0, 3 and 3.
        /// </summary>
        private static IEnumerable<(ComposableRecyclerViewAdapter, int)> CalculateStartPositions(IEnumerable<ComposableRecyclerViewAdapter> adapters)
        {
            var start = 0;
            foreach (var adapter in adapters)
            {
                yield return (adapter, start);
                start += adapter.ItemCount;
            }
        }

        /// <summary>
        /// Last entry whose start is at or below the position, so an empty adapter sharing a start
        /// with the next one is skipped.
        /// </summary>
        private ComposableRecyclerViewAdapter AdapterForPosition(int position) => CurrentStarts().Last(t => position >= t.Item2).Item1;
        private int LocalIndex(int position) => position - CurrentStarts().Last(t => position >= t.Item2).Item2;
        private IEnumerable<(ComposableRecyclerViewAdapter, int)> CurrentStarts() => CalculateStartPositions(_adapters);

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) => AdapterForPosition(position).BindTyped(viewHolder, LocalIndex(position));
        /// <summary>
        /// The first inner adapter that claims the resource id creates the holder, so two adapters
        /// using one layout must build the same holder type.
        /// </summary>
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => _adapters.First(a => a.CreatesResourceId(resourceId)).Create(itemView, resourceId);
        public override bool CreatesResourceId(int resourceId) => _adapters.Any(a => a.CreatesResourceId(resourceId));
        public override int ResourceIdForPosition(int position) => AdapterForPosition(position).ResourceIdForPosition(LocalIndex(position));
    }
}
