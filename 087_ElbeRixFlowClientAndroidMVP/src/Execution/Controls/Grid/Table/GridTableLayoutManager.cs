/*
 * A linear layout manager for the grid table whose pivot flag picks horizontal orientation when
 * true and vertical when false, never in reverse order.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table
{
    internal class GridTableLayoutManager : LinearLayoutManager
    {
        public GridTableLayoutManager(Context context, bool pivot) 
            : base(
                context, 
                pivot ? LinearLayoutManager.Horizontal : LinearLayoutManager.Vertical, false)
        {

        }

    }
}
