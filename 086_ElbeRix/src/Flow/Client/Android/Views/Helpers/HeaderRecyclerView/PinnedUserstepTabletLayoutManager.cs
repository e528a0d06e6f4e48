/*
 * Stacks items vertically, not reversed, using the base LinearLayoutManager unchanged.
 */
using Android.Content;
using Android.Support.V7.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class PinnedUserstepTabletLayoutManager : LinearLayoutManager
    {
        public PinnedUserstepTabletLayoutManager(Context conext) : base(conext, Vertical, false)
        {
        }
    }
}
