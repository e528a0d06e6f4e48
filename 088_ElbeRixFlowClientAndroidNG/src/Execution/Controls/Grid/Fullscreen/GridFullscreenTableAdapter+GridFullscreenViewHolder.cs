/*
 * View holder for the fullscreen grid adapter; it only wraps the row LinearLayout built in
 * OnCreateViewHolder and holds no state.
 */
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen
{
    public partial class GridFullscreenTableAdapter : RecyclerView.Adapter
    {
        private class GridFullscreenViewHolder : RecyclerView.ViewHolder
        {
            public GridFullscreenViewHolder(global::Android.Views.View itemView) : base(itemView)
            {
            }
        }
    }
}
