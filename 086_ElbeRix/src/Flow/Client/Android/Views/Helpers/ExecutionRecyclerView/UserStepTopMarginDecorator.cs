/*
 * Adds a 60 dp gap below the first item of a recycler view.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView
{
    class UserStepTopMarginDecorator : RecyclerView.ItemDecoration
    {
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {

            // The layout position is used, so the gap follows whichever item is laid out first.
            var itemPosition = parent.GetChildLayoutPosition(view);
            if (itemPosition == 0)
            {
                // DpToPx converts 60 dp to pixels. Other items keep the offsets they were given.
                outRect.Bottom = view.DpToPx(60);
               
            }
        }
    }
}
