/*
 * Adapts an abstract RecyclerViewAdapter to the AndroidX adapter. It forwards counts, binding and
 * holder creation to the abstract adapter and registers itself as that adapter's notifyee, so
 * change notifications reach the RecyclerView.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    public class DroidRecyclerViewAdapter : RecyclerView.Adapter, IAbstractRecyclerViewAdapterNotifyee
    {
        public DroidRecyclerViewAdapter(RecyclerViewAdapter abstractAdapter)
        {
            AbstractAdapter = abstractAdapter;
            // Replaces any notifyee the abstract adapter had before.
            AbstractAdapter.SetNotifyee(this);
        }

        public RecyclerViewAdapter AbstractAdapter { get; }

        public override int ItemCount => AbstractAdapter.ItemCount;

        /// <summary>
        /// The view type is the item's layout resource id, so OnCreateViewHolder can inflate
        /// viewType directly.
        /// </summary>
        public override int GetItemViewType(int position) => AbstractAdapter.ResourceIdForPosition(position);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) => AbstractAdapter.Bind(holder, position);

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);
            return AbstractAdapter.Create(itemView, viewType);
        }

        public void NotifyMoved(int fromPosition, int toPosition) => NotifyItemMoved(fromPosition, toPosition);
        public void NotifyRangeChanged(int start, int count) => NotifyItemRangeChanged(start, count);
        public void NotifyChanged(int position) => NotifyItemChanged(position);
        public void NotifyRangeInserted(int start, int count) => NotifyItemRangeInserted(start, count);
        public void NotifyRangeRemoved(int start, int count) => NotifyItemRangeRemoved(start, count);
        /// <summary>
        /// As the outermost notifyee it adds no shift, so actual and local indexes of a top-level
        /// adapter are equal.
        /// </summary>
        public int Offset => 0;
    }
}
