/*
 * Opens the row detail view when a touch on the grid is released. On an Up action it finds the
 * child view under the touch point, takes that child's layout position and passes it to the
 * adapter's OpenRowDetailView. It returns false, so the gesture is not intercepted and child views
 * still receive it. The cast requires the RecyclerView's adapter to be a GridControlAdapter.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class GridControlTouchListener : RecyclerView.SimpleOnItemTouchListener
    {
        private Drawable background;

        public GridControlTouchListener(Context context)
        {
            background = ContextCompat.GetDrawable(context, Resource.Color.colorAccent);
        }

        public override bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent e)
        {

            if (e.Action == MotionEventActions.Up)
            {
                if (e.Action != MotionEventActions.Move)
                {
                    var childView = recyclerView.FindChildViewUnder(e.GetX(), e.GetY());

                    int position = recyclerView.GetChildLayoutPosition(childView);

                    var adapter = (GridControlAdapter)recyclerView.GetAdapter();

                    adapter.OpenRowDetailView(position);

                }
            }
            return false;
        }
    }
}
