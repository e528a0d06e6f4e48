/*
 * Two adapter bases, one untyped and one generic over its view holder. Both require a setter for
 * the home display mode and a query for whether an item at a position spans the full width.
 */
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Presenter.Home;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler {
    public abstract class GridLayoutRecyclerViewAdapter : RecyclerViewAdapter {
        public abstract void SetDisplayMode(HomeViewDisplayMode displayMode);
        /// <summary>
        /// Asked per adapter position.
        /// </summary>
        public abstract bool IsFullWidth(int position);
    }

    public abstract class GridLayoutRecyclerViewAdapter<TViewHolder> : RecyclerViewAdapter<TViewHolder> where TViewHolder : RecyclerView.ViewHolder {
        public abstract void SetDisplayMode(HomeViewDisplayMode displayMode);
        public abstract bool IsFullWidth(int position);
    }
}
