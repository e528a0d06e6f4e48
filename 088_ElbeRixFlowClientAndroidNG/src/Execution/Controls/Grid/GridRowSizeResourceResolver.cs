using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid
{
    /// <summary>
    /// The layout of a grid cell's text for the row height the grid shows.
    /// </summary>
    public static class GridRowSizeResourceResolver
    {
        public static int GetResource(GridRowHeight rowHeight) => rowHeight switch
        {
            GridRowHeight.Small => Resource.Layout.grid_cell_text_small,
            GridRowHeight.Large => Resource.Layout.grid_cell_text_large,
            _ => Resource.Layout.grid_cell_text_medium
        };
    }
}
