/*
 * Turns the replacement of oldCount items at start by newCount items into RecyclerView change,
 * removal and insertion notifications.
 */
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler {
    internal static class RecyclerViewAdapterExtensions {
        public static void NotifyItemRangeReplaced(this RecyclerView.Adapter adapter, int start, int oldCount, int newCount) {
            if (oldCount == newCount) {
                adapter.NotifyItemRangeChanged(start, newCount);
            } else if (oldCount > newCount) {
                // Example: start 2, old 5, new 3 removes 2 items from position 5, then marks
                // positions 2 to 4 as changed.
                adapter.NotifyItemRangeRemoved(start + newCount, oldCount - newCount);
                adapter.NotifyItemRangeChanged(start, newCount);
            }
            else {
                // Example: start 0, old 2, new 4 inserts 2 items at position 2, then marks
                // positions 0 and 1 as changed.
                adapter.NotifyItemRangeInserted(start + oldCount, (newCount - oldCount));
                adapter.NotifyItemRangeChanged(start, oldCount);          
            }
        }
    }
}
