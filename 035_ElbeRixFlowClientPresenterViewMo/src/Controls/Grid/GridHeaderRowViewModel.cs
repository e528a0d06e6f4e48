/*
 * Groups header cells into one row and records whether that row begins with a selection column.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridHeaderRowViewModel
    {
        public GridHeaderRowViewModel(IReadOnlyList<GridHeaderCellViewModel> cells)
        {
            Cells = cells;
            // Only the first cell is checked: HasSelection is true when it is a Checkbox or Radio
            // column. For an empty list it stays false.
            if (cells.FirstOrNone().TryGetValue(out var firstCell))
            {
                HasSelection = firstCell.ColumnType == GridColumnType.Checkbox ||
                               firstCell.ColumnType == GridColumnType.Radio;
            }
        }

        public bool HasSelection { get; }

        public IReadOnlyList<GridHeaderCellViewModel> Cells { get; }
    }
}
