/*
 * Draws a horizontal divider drawable between the items of a RecyclerView. GetItemOffsets reserves
 * space above every item equal to the drawable's intrinsic height. OnDraw paints the drawable just
 * below each visible child except the last, spanning the parent's width inside its horizontal
 * padding.
 */
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Graphics.Drawables;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.NG.Execution {
    class ExecutionDividerItemDecoration : RecyclerView.ItemDecoration {
        private readonly Drawable _mDivider;

        public ExecutionDividerItemDecoration(Drawable divider) {
            _mDivider = divider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state) {
            base.GetItemOffsets(outRect, view, parent, state);
            // The divider drawn below item i falls into the gap reserved above item i+1, so the
            // offset goes on the top edge.
            outRect.Top = _mDivider.IntrinsicHeight;
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state) {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;
            var childCount = parent.ChildCount;
            // The last visible child is excluded, so with zero or one child nothing is drawn.
            for (var i = 0; i < childCount - 1; i++) {
                var child = parent.GetChildAt(i);
                if (child == null || !(child.LayoutParameters is RecyclerView.LayoutParams)) {
                    continue;
                }

                var (top, bottom) = GetLocation(child);
                DrawDivider(left, right, top, bottom, c);
            }
        }

        private void DrawDivider(int left, int right, int top, int bottom, Canvas c) {
            _mDivider.SetBounds(left, top, right, bottom);
            _mDivider.Draw(c);
        }

        private (int top, int bottom) GetLocation(View child) {
            var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;

            // Example: child bottom 200, bottom margin 8, intrinsic height 2 gives a divider from
            // 208 to 210.
            var top = child.Bottom + layoutParams.BottomMargin;
            var bottom = top + _mDivider.IntrinsicHeight;
            return (top, bottom);
        }
    }
}
