/*
 * Draws light gray divider lines over a RecyclerView whose adapter is a HeaderRecyclerViewAdapter,
 * and picks the lines from the type of each bound item. Suitcase items get a line on their bottom
 * edge. Pending handover items get one on their top edge, except the first such child on screen.
 * Lines are inset 15 dp on each side and drawn in OnDrawOver, so they sit on top of the children.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.SuitCaseRecyclerView
{
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {

        private readonly Paint paint;
        private readonly Context context;

        public DividerItemDecoration(Context context)
        {
            this.context = context;
            // The stroke width is converted from dp, so the line keeps the same 2 dp thickness on
            // every screen density.
            this.paint = new Paint
            {
                Color = Color.ParseColor("#e0e0e0"),
                AntiAlias = true,
                StrokeWidth = context.DpToPx(2)
            };
        }

        public void DrawHorizontal(Canvas canvas, RecyclerView parent)
        {
            var adapter = (HeaderRecyclerViewAdapter)parent.GetAdapter();

            var childCount = parent.ChildCount;
            // Only laid-out children are scanned, so "first" means the first pending handover on
            // screen. After scrolling, that row gets no top line even when earlier ones are off
            // screen.
            var firstPendingHandover = true;
            for (int i = 0; i < childCount; i++)
            {
                var child = parent.GetChildAt(i);
                var position = parent.GetChildAdapterPosition(child);
                // Children being removed or awaiting an adapter update have no position; skipping
                // them avoids indexing ItemsSource with -1.
                if (position == RecyclerView.NoPosition)
                {
                    continue;
                }

                var item = adapter.ItemsSource[position];

                // Items of any other type get no divider.
                if (item is SuitCaseViewModel)
                {
                    DrawBottomLine(canvas, child);
                }
                else if(item is PendingHandoverViewModel)
                {
                    if(!firstPendingHandover)
                    {
                        DrawTopLine(canvas, child);
                    }

                    firstPendingHandover = false;
                }
            }
        }

        private void DrawBottomLine(Canvas canvas, View child)
        {
            // The line runs along the child's bottom pixel row from 15 dp inside its left edge to
            // 15 dp inside its right edge.
            canvas.DrawLine(child.Left + context.DpToPx(15), child.Bottom, child.Right - context.DpToPx(15), child.Bottom, paint);
        }

        private void DrawTopLine(Canvas canvas, View child)
        {
            // Same inset as DrawBottomLine but along the child's top edge, which visually
            // separates consecutive pending handovers.
            canvas.DrawLine(child.Left + context.DpToPx(15), child.Top, child.Right - context.DpToPx(15), child.Top, paint);
        }

        public override void OnDrawOver(Canvas cValue, RecyclerView parent, RecyclerView.State state)
        {
            DrawHorizontal(cValue, parent);
        }
    }
}
