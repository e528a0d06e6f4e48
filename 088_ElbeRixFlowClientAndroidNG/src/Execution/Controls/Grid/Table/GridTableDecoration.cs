using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using TextView = Android.Widget.TextView;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table
{
    /// <summary>
    /// Spaces table entries apart and draws a divider in each gap, using the divider drawable's
    /// intrinsic height as the gap size.
    /// </summary>
    class GridTableDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _mDivider;
        public GridTableDecoration(Drawable divider)
        {
            _mDivider = divider;
        }
        
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            //adding margin so cards are not directly underneath each other
            outRect.Set(0, 0, 0, _mDivider.IntrinsicHeight);
            
            //adding margin so that the cards are not directly next to each other
            for (var i = 0; i < parent.ChildCount; i++)
            {
                // Children that are not view groups have no inner cells to space, so they are
                // skipped.
                if (parent.GetChildAt(i) is not ViewGroup layout)
                {
                    continue;
                }
                
                for (var j = 0; j < layout.ChildCount; j++)
                {
                    if (layout.GetChildAt(j)?.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
                    {
                        layoutParams.TopMargin = _mDivider.IntrinsicHeight;
                    }
                }
            }
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            // Only the first child is examined; unless it is a LinearLayout nothing is drawn.
            if (parent.ChildCount == 0
                || parent.GetChildAt(0) is not LinearLayout recyclerLayout)
            {
                return;
            }

            for (var i = 0; i < recyclerLayout.ChildCount; i++)
            {
                var containerLayout = recyclerLayout.GetChildAt(i);
                // Each container must carry LinearLayout.LayoutParams, or this cast throws.
                var containerParameters = (LinearLayout.LayoutParams) containerLayout.LayoutParameters;

                // The divider sits just below the container's bottom margin, in the list's
                // coordinates, e.g. item top 0, Bottom 200, margin 8, divider height 2 gives 208 to 210.
                var top = recyclerLayout.Top + containerLayout.Bottom + containerParameters.BottomMargin;
                var bottom = top + _mDivider.IntrinsicHeight;

                _mDivider.SetBounds(0,top,parent.Width,bottom);
                
                _mDivider.Draw(c);
            }
        }
    }
}
