/*
 * An adapter with exactly one item that ignores positions and the requested resource id. It always
 * reports its fixed layout and binds by passing the holder, as an IViewFinder, to the supplied
 * callback.
 */
using System;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
	internal class SingleItemAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
	{
		private readonly int _resourceId;
		private readonly Action<IViewFinder> _binder;

		public SingleItemAdapter(int resourceId, Action<IViewFinder> binder)
		{
			_resourceId = resourceId;
			_binder = binder;
		}

		public override int ItemCount => 1;

		public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) =>
			_binder(viewHolder);

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder Create(View itemView, int resourceId) =>
			new DisposalBagRecyclerViewHolder(itemView);

		public override int ResourceIdForPosition(int position) =>
			_resourceId;
	}
}
