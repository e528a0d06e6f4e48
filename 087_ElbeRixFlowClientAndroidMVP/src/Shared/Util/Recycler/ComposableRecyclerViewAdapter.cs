/*
 * Adapter base whose subclasses report whether they create views for a given layout resource id.
 */
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler {
    internal abstract class ComposableRecyclerViewAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder> {
        public abstract bool CreatesResourceId(int resourceId);
    }
}
