/*
 * Reserves a strip the divider's intrinsic height above every item. It then draws the divider
 * below each visible child except the last, spanning the list's width inside its left and right
 * padding.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.RecyclerView.Widget;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// Draws a simple divider above each ExecutionViews, for the top-level list
    /// </summary>
    internal class ExecutionDividerItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Its IntrinsicHeight sets both the reserved gap and the drawn thickness, so both change
        /// together.
        /// </summary>
        private readonly Drawable _mDivider;

        public ExecutionDividerItemDecoration(Drawable divider)
        {
            _mDivider = divider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);
            outRect.Top = _mDivider.IntrinsicHeight;
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;
            for (var i = 0; i < childCount - 1; i++)
            {
                var child = parent.GetChildAt(i);
                var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;
                // The divider starts at the child's bottom plus its bottom margin, which places it
                // in the strip reserved above the next child. The last visible child is skipped
                // because no child follows it.
                var top = child.Bottom + layoutParams.BottomMargin;
                var bottom = top + _mDivider.IntrinsicHeight;
                _mDivider.SetBounds(left, top, right, bottom);
                _mDivider.Draw(c);
            }
        }
    }
}
