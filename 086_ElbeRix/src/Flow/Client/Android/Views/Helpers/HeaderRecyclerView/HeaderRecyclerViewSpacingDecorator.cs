/*
 * An item decoration that gives every item the same fixed left, top, right and bottom insets,
 * whatever the item's position or type.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HeaderRecyclerViewSpacingDecorator : RecyclerView.ItemDecoration
    {
        private readonly int left;
        private readonly int top;
        private readonly int right;
        private readonly int bottom;

        /// <summary>
        /// The values are used as pixels with no density conversion. Neighbouring items each get
        /// their insets, so with left 8 and right 8 the gap between two columns is 16.
        /// </summary>
        public HeaderRecyclerViewSpacingDecorator(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Left = left;
            outRect.Top = top;
            outRect.Right = right;
            outRect.Bottom = bottom;
        }
    }
}
