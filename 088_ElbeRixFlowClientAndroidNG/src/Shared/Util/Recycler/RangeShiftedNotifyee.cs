/*
 * Forwards a child adapter's notifications to a target adapter, adding a shift to every position
 * and leaving counts untouched.
 */
using System;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
	internal class RangeShiftedNotifyee : IAbstractRecyclerViewAdapterNotifyee
	{
		/// <summary>
		/// The shift is read on each call, so it follows a start position that moves as earlier
		/// items change.
		/// </summary>
		public RangeShiftedNotifyee(Func<int> shift, RecyclerViewAdapter target)
		{
			Shift = shift;
			Target = target;
		}

		public RangeShiftedNotifyee(int shift, RecyclerViewAdapter target) : this(() => shift, target)
		{
		}

		private Func<int> Shift { get; }
		private RecyclerViewAdapter Target { get; }

		public void NotifyChanged(int position) => Target.NotifyItemChanged(position + Shift());
		public void NotifyMoved(int fromPosition, int toPosition) => Target.NotifyItemMoved(fromPosition + Shift(), toPosition + Shift());
		public void NotifyRangeChanged(int start, int count) => Target.NotifyItemRangeChanged(start + Shift(), count);
		public void NotifyRangeInserted(int start, int count) => Target.NotifyItemRangeInserted(start + Shift(), count);
		public void NotifyRangeRemoved(int start, int count) => Target.NotifyItemRangeRemoved(start + Shift(), count);
		/// <summary>
		/// Adds the target's own offset, so nested shifts accumulate: a start of 5 inside a target
		/// offset by 3 gives 8.
		/// </summary>
		public int Offset => Target.GetActualIndex(Shift());
	}
}
