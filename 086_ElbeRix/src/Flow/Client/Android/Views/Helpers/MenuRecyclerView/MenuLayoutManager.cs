/*
 * A linear layout manager whose SmoothScrollToPosition overload animates to a position and stops
 * with that item aligned to the top of the list.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.MenuRecyclerView
{
    public class MenuLayoutManager : LinearLayoutManager
    {
        public MenuLayoutManager(Context context) : base(context)
        { }

        public void SmoothScrollToPosition(RecyclerView recyclerView, int position)
        {
            var smoothScroller = new TopSnappedSmoothScroller(recyclerView.Context, this);
            smoothScroller.TargetPosition = position;
            StartSmoothScroll(smoothScroller);
        }
    }

    /// <summary>
    /// A linear smooth scroller that takes its scroll direction from the layout manager and snaps
    /// the target item to the start.
    /// </summary>
    class TopSnappedSmoothScroller : LinearSmoothScroller
    {
        private readonly MenuLayoutManager layoutManager;

        public TopSnappedSmoothScroller(Context context, MenuLayoutManager layoutManager) : base(context)
        {
            this.layoutManager = layoutManager;
        }

        public override PointF ComputeScrollVectorForPosition(int targetPosition)
        {
            return layoutManager.ComputeScrollVectorForPosition(targetPosition);
        }

        /// <summary>
        /// SnapToStart aligns the target's top with the list's top, rather than scrolling only as
        /// far as needed to bring the item into view.
        /// </summary>
        protected override int VerticalSnapPreference => SnapToStart;
    }
}
