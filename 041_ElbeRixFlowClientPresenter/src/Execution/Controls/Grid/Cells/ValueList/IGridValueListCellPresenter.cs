/*
 * Adds to the common cell presenter a startable command carrying the newly selected index.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList
{
    public interface IGridValueListCellPresenter : IGridCellPresenter<IGridValueListCellView>
    {
        IStartableCommand<int> OnSelectedIndex { get; }
    }
}
