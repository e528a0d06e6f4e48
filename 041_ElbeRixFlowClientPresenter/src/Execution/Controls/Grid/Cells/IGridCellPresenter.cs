/*
 * Common contract of grid cell presenters: a startable initialize command, and Enrol, which
 * attaches a view and returns an Unenroller.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells
{
    public interface IGridCellPresenter<in TView>
    {
        IStartableCommand OnInitialize { get; }
        Unenroller Enrol(TView view);
    }
}
