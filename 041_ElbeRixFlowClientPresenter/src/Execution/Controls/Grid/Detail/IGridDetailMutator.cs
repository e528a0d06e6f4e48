/*
 * Moves the detail editor to the next or previous row, or deletes the current row.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public interface IGridDetailMutator
    {
        void MoveToNext();
        void MoveToPrevious();
        void Delete();
    }
}
