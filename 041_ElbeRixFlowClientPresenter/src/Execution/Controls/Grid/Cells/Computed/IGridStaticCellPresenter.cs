using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;

/// <summary>
/// A read-only computed cell of a grid.
/// </summary>
public interface IGridStaticCellPresenter : IGridCellPresenter<IGridStaticCellView>
{
    IStartableCommand OnInitialize { get; }
}
