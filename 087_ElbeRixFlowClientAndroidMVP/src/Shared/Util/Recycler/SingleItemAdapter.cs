/*
 * Adapter that always shows exactly one item from a fixed layout resource and hands the item's
 * holder to a binder callback as an IViewFinder.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler {
    internal class SingleItemAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder> {
        private readonly Action<IViewFinder> _binder;
        private readonly int _resourceId;

        public SingleItemAdapter(int resourceId, Action<IViewFinder> binder) {
            _resourceId = resourceId;
            _binder = binder;
        }
        
        /// <summary>
        /// The count is fixed at one, whatever the binder shows.
        /// </summary>
        public override int ItemCount => 1;
        /// <summary>
        /// The position is ignored; each bind calls the same binder with the holder as its view
        /// finder.
        /// </summary>
        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) => _binder(viewHolder);
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => new DisposalBagRecyclerViewHolder(itemView);
        /// <summary>
        /// Every position uses the same layout, which was given to the constructor.
        /// </summary>
        public override int ResourceIdForPosition(int position) => _resourceId;
    }
}
