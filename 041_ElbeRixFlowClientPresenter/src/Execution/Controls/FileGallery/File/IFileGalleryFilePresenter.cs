/*
 * Exposes UI commands for opening a file viewer and removing the file, plus a startable edit
 * request.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public interface IFileGalleryFilePresenter : IControlPresenter<IFileGalleryFileView>
    {
        IUICommand OnRequestFileViewer { get; }
        IUICommand OnRequestRemoveFile { get; }
        IStartableCommand OnRequestEdit { get; }
    }
}
