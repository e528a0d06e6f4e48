/*
 * Bridges an abstract RecyclerViewAdapter to the Android RecyclerView.Adapter. Item counts, view
 * types, binding and holder creation are forwarded to the abstract adapter. Its change
 * notifications come back here as the matching platform Notify calls.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
    public class DroidRecyclerViewAdapter : RecyclerView.Adapter, IAbstractRecyclerViewAdapterNotifyee
    {
        public RecyclerViewAdapter AbstractAdapter { get; }

        public DroidRecyclerViewAdapter(RecyclerViewAdapter abstractAdapter)
        {
            AbstractAdapter = abstractAdapter;
            AbstractAdapter.SetNotifyee(this);
        }

        public override int ItemCount => AbstractAdapter.ItemCount;
        /// <summary>
        /// The view type is the layout resource id, which OnCreateViewHolder inflates directly, so
        /// ResourceIdForPosition must return a layout.
        /// </summary>
        public override int GetItemViewType(int position) => AbstractAdapter.ResourceIdForPosition(position);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) =>
            AbstractAdapter.Bind(holder, position);

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
            AbstractAdapter.Create(LayoutInflater.From(parent.Context).Inflate(viewType, parent, false), viewType);

        public void NotifyMoved(int fromPosition, int toPosition)
        {
            NotifyItemMoved(fromPosition, toPosition);
        }

        public void NotifyRangeChanged(int start, int count)
        {
            NotifyItemRangeChanged(start, count);
        }

        public void NotifyChanged(int position)
        {
            NotifyItemChanged(position);
        }

        public void NotifyRangeInserted(int start, int count)
        {
            NotifyItemRangeInserted(start, count);
        }

        public void NotifyRangeRemoved(int start, int count)
        {
            NotifyItemRangeRemoved(start, count);
        }

        /// <summary>
        /// The offset is zero because this is the outermost level, where local and actual indexes
        /// are the same.
        /// </summary>
        public int Offset => 0;
    }
}
