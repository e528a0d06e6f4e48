/*
 * Adds nothing to HeaderRecyclerView beyond the two constructors that Android layout inflation
 * uses to create the view.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView.GridDetailRecyclerView
{
    public class GridDetailRecyclerView : HeaderRecyclerView.HeaderRecyclerView
    {
        public GridDetailRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }

        public GridDetailRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
