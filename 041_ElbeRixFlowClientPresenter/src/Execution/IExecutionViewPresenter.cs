/*
 * Commands an execution page binds to, covering lifecycle, pause, back, exit, reload, pinned
 * steps, deep-link checks and camera scanning. Device back and exit receive a dialog viewer and a
 * load mask.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IExecutionViewPresenter : IPagePresenter<IExecutionView>
    {
        IStartableCommand OnInitialize { get; }
        IUICommand OnPause { get; }
        IStartableCommand OnStarted { get; }
        IUICommand<IDialogViewer, ILoadMask> OnDeviceBack { get; }
        IUICommand<IDialogViewer, ILoadMask> OnExit { get; }
        IUICommand OnGoBack { get; }
        IStartableCommand OnReload { get; }
        IStartableCommand<PinnedStepId> OnOpenedPinStep { get; }
        IStartableCommand OnClosedPinnedStep { get; }
        IStartableCommand OnTogglePinnedStepSize { get; }
        IStartableCommand OnDeepLinkChecker { get; }
        IUICommand OnRequestCameraScanner { get; }
    }
}
