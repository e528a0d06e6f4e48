/*
 * Linear layout manager for the grid table: horizontal when pivot is true, vertical otherwise, and
 * never reversed.
 */
using Android.Content;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table
{
    class GridTableLayoutManager : LinearLayoutManager
    {
        public GridTableLayoutManager(Context context, bool pivot) : base(context, pivot ? Horizontal : Vertical, false)
        {
        }
    }
}
