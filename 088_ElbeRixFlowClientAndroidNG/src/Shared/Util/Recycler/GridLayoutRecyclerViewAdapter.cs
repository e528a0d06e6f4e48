/*
 * Declares untyped and view-holder-typed adapter bases. Both add an abstract member that takes a
 * HomeViewDisplayMode and one that reports, per position, whether an item is full width.
 */
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Presenter.Home;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
	public abstract class GridLayoutRecyclerViewAdapter : RecyclerViewAdapter
	{
		public abstract void SetDisplayMode(HomeViewDisplayMode displayMode);
		public abstract bool IsFullWidth(int position);
	}
	
	public abstract class GridLayoutRecyclerViewAdapter<TViewHolder> : RecyclerViewAdapter<TViewHolder>
		where TViewHolder : RecyclerView.ViewHolder
	{
		public abstract void SetDisplayMode(HomeViewDisplayMode displayMode);
		public abstract bool IsFullWidth(int position);
	}
}
