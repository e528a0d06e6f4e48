/*
 * Deletes one calendar row, given by its grid row id, synchronously.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
    public interface ICalendarRowMutator
    {
        void DeleteRow(GridRowId rowId);
    }
}
