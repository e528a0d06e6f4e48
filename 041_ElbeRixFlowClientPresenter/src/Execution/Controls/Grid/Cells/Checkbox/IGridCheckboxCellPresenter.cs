/*
 * Adds to the common cell presenter a startable command carrying the new checked state.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox
{
    public interface IGridCheckboxCellPresenter : IGridCellPresenter<IGridCheckboxCellView>
    {
        IStartableCommand<bool> OnChangeCheckedness { get; }
    }
}
