/*
 * A view holder that finds views by id through a ViewDisposalBag built on its item view and
 * disposes that bag with itself. This lets it serve as the IViewFinder handed to binders.
 */
using System.Runtime.CompilerServices;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
	public class DisposalBagRecyclerViewHolder : RecyclerView.ViewHolder, IViewFinder
	{
		public DisposalBagRecyclerViewHolder(View itemView) : base(itemView)
		{
			_bag = new ViewDisposalBag(ItemView);
		}

		public TView GetView<TView>(int id) where TView : View
		{
			return _bag.GetView<TView>(id);
		}

		protected override void Dispose(bool disposing)
		{
			_bag.Dispose();
		}
		
		readonly ViewDisposalBag _bag;
	}
}
