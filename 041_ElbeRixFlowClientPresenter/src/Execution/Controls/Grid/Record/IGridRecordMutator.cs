/*
 * Sets or clears the selection of one row, identified by GridRowId.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record
{
    public interface IGridRecordMutator
    {
        void SetSelected(GridRowId rowId, bool selected);
    }
}
