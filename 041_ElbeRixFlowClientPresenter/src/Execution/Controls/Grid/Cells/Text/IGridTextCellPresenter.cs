/*
 * Adds to the common cell presenter a startable command carrying the new string value.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text
{
    public interface IGridTextCellPresenter : IGridCellPresenter<IGridTextCellView>
    {
        IStartableCommand<string> OnChangeValue { get; }
    }
}
