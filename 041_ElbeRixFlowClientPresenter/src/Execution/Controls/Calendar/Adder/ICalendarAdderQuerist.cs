/*
 * Read side of the add-entry control: a new row id, the grid instance id, and whether adding is
 * enabled, which is fetched asynchronously.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder
{
    public interface ICalendarAdderQuerist
    {
        GridRowId NewRowId();
        GridInstanceId InstanceId();
        Task<bool> IsEnabled();
    }
}
