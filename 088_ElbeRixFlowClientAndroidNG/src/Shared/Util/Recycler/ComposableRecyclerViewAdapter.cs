/*
 * Recycler adapter base whose subclasses report which layout resource ids they create views for.
 */
using Android.Views;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
    internal abstract class ComposableRecyclerViewAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
    {
        public abstract bool CreatesResourceId(int resourceId);
    }
}
