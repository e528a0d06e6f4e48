/*
 * Reads what the detail page shows: cell selectors for the current row, the total row count and
 * current row as ints, whether next, previous and deletion are possible, and the button theme
 * colour.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public interface IGridDetailQuerist
    {
        IEnumerable<IGridCellSelector> CellSelectors();
        int TotalRows();
        int CurrentRow();
        bool HasNext();
        bool HasPrevious();
        bool IsDeletable();
        ColorCode ThemeColorCodeForButton();
    }
}
