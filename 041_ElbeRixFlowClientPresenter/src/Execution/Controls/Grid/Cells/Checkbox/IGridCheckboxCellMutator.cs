/*
 * Sets a checkbox cell's value through a Task, unlike the synchronous non-grid check box mutator.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox
{
    public interface IGridCheckboxCellMutator
    {
        Task SetChecked(bool value);
    }
}
