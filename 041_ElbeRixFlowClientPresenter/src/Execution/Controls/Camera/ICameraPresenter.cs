/*
 * Exposes the commands a camera view invokes: a started notification, requests to open the camera
 * or a file selector, a save carrying FileInputData, and an edit command that is startable rather
 * than a UI command.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public interface ICameraPresenter : IControlPresenter<ICameraView>
    {
        IUICommand OnStarted { get; }
        IUICommand OnRequestCamera { get; }
        IUICommand OnRequestFileSelector { get; }
        IUICommand<FileInputData> OnSave { get; }
        IStartableCommand OnEdit { get; }
    }
}
