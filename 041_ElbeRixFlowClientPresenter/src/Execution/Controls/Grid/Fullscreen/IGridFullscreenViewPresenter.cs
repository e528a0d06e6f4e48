/*
 * Fullscreen grid page commands: initialize, select and deselect a row by GridRowId, open a row,
 * receive a scanned string and request the camera scanner; opening a row and requesting the
 * scanner are UI commands, the rest startable.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Fullscreen
{
    public interface IGridFullscreenViewPresenter : IPagePresenter<IGridFullscreenView>
    {
        IStartableCommand OnInitialize { get; }
        IStartableCommand<GridRowId> OnSelectRow { get; }
        IStartableCommand<GridRowId> OnDeselectRow { get; }
        IUICommand<GridRowId> OnOpenRow { get; }
        IStartableCommand<string> OnReceiveScannedValue { get; }
        IUICommand OnRequestCameraScanner { get; }
    }
}
