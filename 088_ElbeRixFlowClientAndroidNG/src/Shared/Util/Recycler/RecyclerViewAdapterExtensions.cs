/*
 * Applies the same replace-range logic as RecyclerViewAdapter.NotifyItemRangeReplaced, but
 * directly on an Android adapter.
 */
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
    internal static class RecyclerViewAdapterExtensions
    {
        public static void NotifyItemRangeReplaced(this RecyclerView.Adapter adapter, int start, int oldCount,
            int newCount)
        {
            // Equal counts give a single change. For example, old 3 and new 1 at start 0 removes 2
            // at 1 and changes 1 at 0.
            if (oldCount == newCount)
                adapter.NotifyItemRangeChanged(start, newCount);
            else if (oldCount > newCount)
            {
                adapter.NotifyItemRangeRemoved(start + newCount, oldCount - newCount);
                adapter.NotifyItemRangeChanged(start, newCount);
            }
            else
            {
                adapter.NotifyItemRangeInserted(start + oldCount, newCount - oldCount);
                adapter.NotifyItemRangeChanged(start, oldCount);
            }
        }
    }
}
