/*
 * A LinearLayoutManager subclass that only forwards the context to its base constructor and adds
 * no behaviour of its own.
 */
using Android.Content;
using Android.Support.V7.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView.GridDetailRecyclerView
{
    public class GridDetailLayoutManager : LinearLayoutManager
    {
        public GridDetailLayoutManager(Context context) : base(context)
        {
        }
    }
}
