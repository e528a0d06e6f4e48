/*
 * Selects an item of a value list cell by its index, completing through a Task.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList
{
    public interface IGridValueListCellMutator
    {
        Task SetSelectedIndex(int index);
    }
}
