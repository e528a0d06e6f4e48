/*
 * Adds RecyclerView helpers for smooth scrolling to a position and for removing all item
 * decorations.
 */
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    public static class RecyclerViewExtensions
    {
        public static void SmoothScrollToTop(this RecyclerView recyclerView) => SmoothScrollToPosition(recyclerView, 0);

        public static void SmoothScrollToPosition(this RecyclerView recyclerView, int position)
        {
            var smoothScroller = new LinearSmoothScroller(recyclerView.Context) { TargetPosition = position };
            // Without a layout manager, the scroll does nothing.
            recyclerView.GetLayoutManager()?.StartSmoothScroll(smoothScroller);
        }

        public static void RemoveAllItemDecorations(this RecyclerView recyclerView)
        {
            // Removes the first decoration until none remain; a null RecyclerView makes the
            // condition false, so nothing happens.
            while (recyclerView?.ItemDecorationCount > 0)
                recyclerView.RemoveItemDecorationAt(0);
        }
    }
}
