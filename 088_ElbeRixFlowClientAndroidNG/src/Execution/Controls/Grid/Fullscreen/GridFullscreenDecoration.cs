/*
 * Draws a horizontal divider under each visible RecyclerView item. GetItemOffsets reserves room
 * below every item equal to the divider's intrinsic height, and OnDraw paints the drawable into
 * that room, spanning the parent's width inside its left and right padding.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Graphics.Drawables;

using Rect = Android.Graphics.Rect;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen
{
    internal class GridFullscreenDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _mDivider;

        public GridFullscreenDecoration(Drawable divider) => _mDivider = divider;

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
            => outRect.Set(0, 0, 0, _mDivider.IntrinsicHeight);

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;
            for (var i = 0; i < parent.ChildCount; i++)
            {
                using var child = parent.GetChildAt(i);
                var _params = (RecyclerView.LayoutParams)child.LayoutParameters;
                // The divider starts just below the child's bottom margin. For example, a Bottom
                // of 120, a margin of 4 and a divider height of 2 give bounds from 124 to 126.
                var top = child.Bottom + _params.BottomMargin;
                var bottom = top + _mDivider.IntrinsicHeight;
                _mDivider.SetBounds(left, top, right, bottom);
                _mDivider.Draw(c);
            }
        }
    }
}
