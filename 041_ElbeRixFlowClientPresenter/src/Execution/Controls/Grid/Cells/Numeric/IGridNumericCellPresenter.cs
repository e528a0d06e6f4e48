/*
 * Adds to the common cell presenter a startable command carrying the new nullable decimal value.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric
{
    public interface IGridNumericCellPresenter : IGridCellPresenter<IGridNumericCellView>
    {
        IStartableCommand<decimal?> OnChangeValue { get; }
    }
}
