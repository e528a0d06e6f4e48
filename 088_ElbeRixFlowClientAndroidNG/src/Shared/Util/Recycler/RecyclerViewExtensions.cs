/*
 * Provides scroll and decoration helpers for RecyclerView.
 */
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
    public static class RecyclerViewExtensions
    {
        public static void SmoothScrollToTop(this RecyclerView recyclerView)
        {
            SmoothScrollToPosition(recyclerView, 0);
        }
        
        public static void SmoothScrollToPosition(this RecyclerView recyclerView, int position)
        {
            var smoothScroller = new LinearSmoothScroller(recyclerView.Context);
            smoothScroller.TargetPosition = position;
            // A LinearSmoothScroller animates to the target position. Without a layout manager the
            // call does nothing.
            recyclerView.GetLayoutManager()?.StartSmoothScroll(smoothScroller);
        }

        public static void RemoveAllItemDecorations(this RecyclerView recyclerView)
        {
            // Removing index 0 until the count reaches zero clears every decoration, since the
            // remaining ones shift down; a null view is left alone.
            while (recyclerView is not null && recyclerView.ItemDecorationCount > 0)
            {
                recyclerView.RemoveItemDecorationAt(0);
            }
        }
    }
}
