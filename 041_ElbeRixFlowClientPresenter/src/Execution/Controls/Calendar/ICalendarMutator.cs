/*
 * Calendar variant of the grid mutator that can also store the selected day, asynchronously.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
    public interface ICalendarMutator : IGridMutator
    {
        Task SetSelectedDay(Day day);
    }
}
