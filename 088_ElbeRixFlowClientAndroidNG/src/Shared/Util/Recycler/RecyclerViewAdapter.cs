/*
 * Defines the platform-neutral adapter contract and its change-notification plumbing.
 * Notifications and offsets pass through an optional notifyee; without one, notifications are
 * dropped and the offset is zero. The typed subclass casts each holder to TViewHolder before
 * calling BindTyped.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
	public abstract class RecyclerViewAdapter
	{
		public abstract int ItemCount { get; }
		public abstract int ResourceIdForPosition(int position);
		public abstract void Bind(RecyclerView.ViewHolder viewHolder, int position);
		public abstract RecyclerView.ViewHolder Create(View itemView, int resourceId);

		private IMaybe<IAbstractRecyclerViewAdapterNotifyee> _notifyee = Actually.No<IAbstractRecyclerViewAdapterNotifyee>();

		protected IMaybe<IAbstractRecyclerViewAdapterNotifyee> Notifyee => _notifyee;

		public void SetNotifyee(IAbstractRecyclerViewAdapterNotifyee notifyee)
		{
			_notifyee = Actually.IfNotNull(notifyee);
		}

		protected void NotifyItemRangeReplaced(int start, int oldCount, int newCount)
		{
			// Only the differing tail is inserted or removed, and then the shared prefix is marked
			// changed. For example, start 4 with old 5 and new 3 removes 2 at 7 and changes 3 at
			// 4. Old 2 and new 4 inserts 2 at 6 and changes 2 at 4.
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

		public void NotifyItemMoved(int fromPosition, int toPosition)
		{
			Notifyee.IfSome(n => n.NotifyMoved(fromPosition, toPosition));
		}

		public void NotifyItemRangeChanged(int start, int count)
		{
			Notifyee.IfSome(n => n.NotifyRangeChanged(start, count));
		}

		public void NotifyItemChanged(int position)
		{
			Notifyee.IfSome(n => n.NotifyChanged(position));
		}

		public void NotifyItemRangeInserted(int start, int count)
		{
			Notifyee.IfSome(n => n.NotifyRangeInserted(start, count));
		}

		public void NotifyItemRangeRemoved(int start, int count)
		{
			Notifyee.IfSome(n => n.NotifyRangeRemoved(start, count));
		}

		private int Offset => Notifyee.SelectOrZero(n => n.Offset);

		/// <summary>
		/// The offset is the absolute position of local index 0, so these two methods convert in
		/// opposite directions.
		/// </summary>
		public int GetActualIndex(int localIndex) => localIndex + Offset;
		public int GetLocalIndex(int actualIndex) => actualIndex - Offset;

		public DroidRecyclerViewAdapter ToRealAdapter()
		{
			// The new wrapper sets itself as the notifyee, replacing any earlier one, so only the
			// last wrapper created receives notifications.
			return new DroidRecyclerViewAdapter(this);
		}
	}

	public abstract class RecyclerViewAdapter<TViewHolder> : RecyclerViewAdapter
		where TViewHolder : RecyclerView.ViewHolder
	{
		public abstract void BindTyped(TViewHolder viewHolder, int position);
		/// <summary>
		/// A holder of another type fails this cast with an InvalidCastException.
		/// </summary>
		public override void Bind(RecyclerView.ViewHolder viewHolder, int position) => BindTyped((TViewHolder) viewHolder, position);
	}
}
