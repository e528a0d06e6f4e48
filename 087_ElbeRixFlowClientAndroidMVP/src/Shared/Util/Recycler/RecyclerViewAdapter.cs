/*
 * Defines an adapter independent of the AndroidX base class, leaving item count, layout ids,
 * binding and holder creation to subclasses. Change notifications go to an optional notifyee and
 * are dropped while none is set. The notifyee's offset converts between positions local to this
 * adapter and positions in the full list. ToRealAdapter wraps the adapter for use by a
 * RecyclerView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    public abstract class RecyclerViewAdapter
    {
        public abstract int ItemCount { get; }
        public abstract int ResourceIdForPosition(int position);
        public abstract void Bind(RecyclerView.ViewHolder viewHolder, int position);
        public abstract RecyclerView.ViewHolder Create(View itemView, int resourceId);

        private IMaybe<IAbstractRecyclerViewAdapterNotifyee> _notifyee = Actually.No<IAbstractRecyclerViewAdapterNotifyee>();
        protected IMaybe<IAbstractRecyclerViewAdapterNotifyee> Notifyee => _notifyee;
        public void SetNotifyee(IAbstractRecyclerViewAdapterNotifyee notifyee) => _notifyee = Actually.IfNotNull(notifyee);

        /// <summary>
        /// Reports a block of oldCount items at start replaced by newCount items. With start 10,
        /// old 5 and new 3, it removes 2 at 13 and changes 3 at 10; with old 3 and new 5, it
        /// inserts 2 at 13 and changes 3 at 10.
        /// </summary>
        protected void NotifyItemRangeReplaced(int start, int oldCount, int newCount)
        {
            if (oldCount == newCount)
                NotifyItemRangeChanged(start, newCount);
            else if (oldCount > newCount)
            {
                NotifyItemRangeRemoved(start + newCount, oldCount - newCount);
                NotifyItemRangeChanged(start, newCount);
            }
            else
            {
                NotifyItemRangeInserted(start + oldCount, newCount - oldCount);
                NotifyItemRangeChanged(start, oldCount);
            }
        }
        public void NotifyItemMoved(int fromPosition, int toPosition) => Notifyee.IfSome(n => n.NotifyMoved(fromPosition, toPosition));
        public void NotifyItemRangeChanged(int start, int count) => Notifyee.IfSome(n => n.NotifyRangeChanged(start, count));
        public void NotifyItemChanged(int position) => Notifyee.IfSome(n => n.NotifyChanged(position));
        public void NotifyItemRangeInserted(int start, int count) => Notifyee.IfSome(n => n.NotifyRangeInserted(start, count));
        public void NotifyItemRangeRemoved(int start, int count) => Notifyee.IfSome(n => n.NotifyRangeRemoved(start, count));

        /// <summary>
        /// Zero while no notifyee is set, so both index conversions then return their input
        /// unchanged.
        /// </summary>
        private int Offset => Notifyee.SelectOrZero(n => n.Offset);
        public int GetActualIndex(int localIndex) => localIndex + Offset;
        public int GetLocalIndex(int actualIndex) => actualIndex - Offset;

        /// <summary>
        /// The new adapter becomes this adapter's notifyee, replacing any earlier one.
        /// </summary>
        public DroidRecyclerViewAdapter ToRealAdapter() => new DroidRecyclerViewAdapter(this);
    }

    public abstract class RecyclerViewAdapter<TViewHolder> : RecyclerViewAdapter where TViewHolder : RecyclerView.ViewHolder
    {
        public abstract void BindTyped(TViewHolder viewHolder, int position);
        /// <summary>
        /// The holder is cast to TViewHolder, so a holder of another type throws
        /// InvalidCastException.
        /// </summary>
        public override void Bind(RecyclerView.ViewHolder viewHolder, int position) => BindTyped((TViewHolder)viewHolder, position);
    }
}
