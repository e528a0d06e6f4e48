/*
 * A view holder that looks up the child views of its item through a disposal bag built over the
 * item view, and disposes that bag when the holder is disposed; both constructors build the bag.
 */
using AndroidX.RecyclerView.Widget;
using Android.Runtime;
using Android.Views;
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    public class DisposalBagRecyclerViewHolder : RecyclerView.ViewHolder, IViewFinder
    {
        private readonly ViewDisposalBag _bag;
        public DisposalBagRecyclerViewHolder(View itemView) : base(itemView) => _bag = new ViewDisposalBag(ItemView);
        public DisposalBagRecyclerViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => _bag = new ViewDisposalBag(ItemView);
        public TView View<TView>(int id) where TView : View => _bag.View<TView>(id);
        protected override void Dispose(bool disposing) => _bag.Dispose();
    }
}
