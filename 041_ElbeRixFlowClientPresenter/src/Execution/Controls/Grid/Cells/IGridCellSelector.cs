/*
 * Dispatches on a cell's kind by taking an IGridCellMapper and returning whatever that mapper
 * produces.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells
{
    public interface IGridCellSelector
    {
        T Select<T>(IGridCellMapper<T> mapper);
    }
}
