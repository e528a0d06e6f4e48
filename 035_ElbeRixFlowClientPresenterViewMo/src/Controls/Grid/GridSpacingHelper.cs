/*
 * Maps a row-height mode to horizontal and vertical cell padding.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public static class GridSpacingHelper
    {
        public static int SidePadding(GridRowHeight rowHeightMode)
        {
            switch (rowHeightMode)
            {
                // Large and Medium share a side padding of 12 and Small halves it to 6. Any other
                // value gives 0.
                case GridRowHeight.Large: return 12;
                case GridRowHeight.Medium: return 12;
                case GridRowHeight.Small: return 6;
                default: return 0;
            }
        }

        public static int HeightPadding(GridRowHeight rowHeightMode)
        {
            switch (rowHeightMode)
            {
                // Vertical padding halves at each step down: 12, 6, 3. Unknown modes give 0.
                case GridRowHeight.Large: return 12;
                case GridRowHeight.Medium: return 6;
                case GridRowHeight.Small: return 3;
                default: return 0;
            }
        }
    }
}
