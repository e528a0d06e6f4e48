/*
 * Header commands: change the view mode, change the filter text, and request the camera scanner,
 * which is a UI command rather than a startable one.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header
{
    public interface IGridHeaderPresenter : IControlPresenter<IGridHeaderView>
    {
        IStartableCommand<GridViewMode> OnChangeViewMode { get; }
        IStartableCommand<string> OnChangeFilter { get; }
        IUICommand OnRequestCameraScanner { get; }
    }
}
