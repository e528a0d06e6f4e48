/*
 * Forwards an inner adapter's change notifications to a target adapter, with every position
 * shifted by a start offset. The shift is read at each call, so it follows the inner adapter's
 * current start. For example, an inner adapter that starts at 5 and reports a change at 2 makes
 * the target notify position 7.
 */
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    internal class RangeShiftedNotifyee : IAbstractRecyclerViewAdapterNotifyee
    {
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
        /// Adds the target's own offset, so shifts accumulate through nested adapters.
        /// </summary>
        public int Offset => Target.GetActualIndex(Shift());
    }
}
