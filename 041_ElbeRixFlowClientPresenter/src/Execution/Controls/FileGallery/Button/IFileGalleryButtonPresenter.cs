/*
 * Exposes a UI command adding a batch of FileInputData items, and UI commands requesting the
 * camera or a file selector as sources of new files.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button
{
    public interface IFileGalleryButtonPresenter : IControlPresenter<IFileGalleryButtonView>
    {
        IUICommand<IEnumerable<FileInputData>> OnAddFiles { get; }
        IUICommand OnRequestCamera { get; }
        IUICommand OnRequestFileSelector { get; }
    }
}
