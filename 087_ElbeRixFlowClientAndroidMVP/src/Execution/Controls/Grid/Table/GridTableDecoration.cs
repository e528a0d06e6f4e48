/*
 * Spaces and draws horizontal dividers for the grid table's RecyclerView. GetItemOffsets reserves
 * the divider height below each item. It also pushes each inner child of every ViewGroup item down
 * by the same height through its top margin. OnDraw then paints the divider beneath each child of
 * the first item, stretched across the full width of the parent.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table
{
    internal class GridTableDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _mDivider;

        public GridTableDecoration(Drawable divider)
        {     
            _mDivider = divider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            // The bottom offset equals the divider's intrinsic height, so a 2 px divider leaves a
            // 2 px gap after the item.
            outRect.Set(0, 0, 0, _mDivider.IntrinsicHeight);

            for (var i = 0; i < parent.ChildCount; i++)
            {
                if (!(parent.GetChildAt(i) is ViewGroup childLlRaw))
                {
                    continue;
                }

                for (var k = 0; k < childLlRaw.ChildCount; k++)
                {
                    // Children whose layout params carry no margins are left untouched.
                    if (childLlRaw.GetChildAt(k)?.LayoutParameters is ViewGroup.MarginLayoutParams childLp)
                        childLp.TopMargin = _mDivider.IntrinsicHeight;
                }
            }
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            if (parent.ChildCount == 0)
                return; 
            
            // Dividers are drawn only for children of the first item, and only when that item is a
            // LinearLayout.
            if (!(parent.GetChildAt(0) is LinearLayout childLl))
            {
                return;
            }

            for (var i = 0; i < childLl.ChildCount; i++)
            {
                var child = childLl.GetChildAt(i);

                // Children of the LinearLayout are expected to carry LinearLayout.LayoutParams,
                // because the cast throws for any other type.
                var param = (LinearLayout.LayoutParams) child.LayoutParameters;

                // child.Bottom is relative to childLl, so adding childLl.Top gives parent
                // coordinates; with Top 10, Bottom 40, margin 0 and a 2 px divider, the divider
                // spans 50 to 52.
                var top = childLl.Top + child.Bottom + param.BottomMargin;
                var bottom = top + _mDivider.IntrinsicHeight;

                _mDivider.SetBounds(0, top, parent.Width, bottom);
                _mDivider.Draw(c);
            }
        }
    }
}
