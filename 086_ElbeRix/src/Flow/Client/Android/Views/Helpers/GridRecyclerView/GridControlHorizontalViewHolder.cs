/*
 * RecyclerView view holder that wraps an item view and adds nothing to the base holder.
 */
using Android.Support.V7.Widget;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class GridControlHorizontalViewHolder : RecyclerView.ViewHolder
    {
        public GridControlHorizontalViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
