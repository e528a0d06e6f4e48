/*
 * Looks up an integer height for one row by its GridRowId.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public interface IRowHeightMap
    {
        int GetRowHeight(GridRowId rowId);
    }
}
