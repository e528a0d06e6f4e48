/*
 * Reads a value list cell's title, its items and the selected index into those items.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList
{
    public interface IGridValueListCellQuerist
    {
        string Title();
        IReadOnlyList<string> Items();
        int SelectedIndex();
    }
}
