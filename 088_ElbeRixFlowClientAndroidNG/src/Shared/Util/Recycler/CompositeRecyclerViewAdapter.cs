/*
 * Concatenates several child adapters into one list, mapping each composite position to a child
 * and a local index from the children's current item counts. Each child gets a
 * RangeShiftedNotifyee whose shift is its live start position. As a result, a child's change
 * notifications are raised again on the composite at shifted positions. View holder creation goes
 * to the first child that claims the requested resource id.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
	internal class CompositeRecyclerViewAdapter : ComposableRecyclerViewAdapter
	{
		private readonly List<ComposableRecyclerViewAdapter> _adapters;

		public CompositeRecyclerViewAdapter(params ComposableRecyclerViewAdapter[] inners)
		{
			// Each child's start position is recomputed from the current item counts on every use.
			// For example, children with 2, 3 and 1 items start at 0, 2 and 5.
			_adapters = inners.ToList();

			_adapters.ForEach(a => a.SetNotifyee(new RangeShiftedNotifyee(() => CurrentStarts().First(c => c.Item1 == a).Item2, this)));
		}

		/// <summary>
		/// The total is summed on every read, so it follows children whose counts change.
		/// </summary>
		public override int ItemCount => _adapters.Sum(a => a.ItemCount);

		private static IEnumerable<(ComposableRecyclerViewAdapter, int)> CalculateStartPositions(IEnumerable<ComposableRecyclerViewAdapter> adapters)
		{
			var start = 0;
			foreach (var adapter in adapters)
			{
				yield return (adapter, start);
				start += adapter.ItemCount;
			}
		}

		private ComposableRecyclerViewAdapter AdapterForPosition(int position)
		{
			// The last start that is not above the position wins, so an empty child, which shares
			// its start with the next child, is skipped. For example, counts 2, 0 and 3 give
			// starts 0, 2 and 2, and position 3 goes to the third child at local index 1.
			return CurrentStarts().Last(t => position >= t.Item2).Item1;
		}

		private int LocalIndex(int position)
		{
			return position - CurrentStarts().Last(t => position >= t.Item2).Item2;
		}

		private IEnumerable<(ComposableRecyclerViewAdapter, int)> CurrentStarts() =>
			CalculateStartPositions(_adapters);

		public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) =>
			AdapterForPosition(position).BindTyped(viewHolder, LocalIndex(position));

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder Create(global::Android.Views.View itemView, int resourceId) =>
			_adapters.First(a => a.CreatesResourceId(resourceId)).Create(itemView, resourceId);

		public override bool CreatesResourceId(int resourceId) =>
			_adapters.Any(a => a.CreatesResourceId(resourceId));

		public override int ResourceIdForPosition(int position) =>
			AdapterForPosition(position).ResourceIdForPosition(LocalIndex(position));
	}
}
