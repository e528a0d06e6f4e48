/*
 * Adds a calendar entry as a grid row, asynchronously, under a row id the caller supplies.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder
{
    public interface ICalendarAdderMutator
    {
        Task AddRow(GridRowId rowId);
    }
}
