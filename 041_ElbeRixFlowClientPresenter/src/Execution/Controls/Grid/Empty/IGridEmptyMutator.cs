/*
 * Adds a row with the given GridRowId, completing through a Task.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    public interface IGridEmptyMutator
    {
        Task AddRow(GridRowId rowId);
    }
}
