/*
 * Binds a FileGalleryFileView to its presenter: the presenter goes to the base and is kept,
 * ResourceId names item_control_file_gallery_file, and Bind passes the presenter to Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.File;

public class FileGalleryFileViewBinder : ControlBinder<FileGalleryFileView>
{
    private readonly IFileGalleryFilePresenter _presenter;

    public FileGalleryFileViewBinder(IFileGalleryFilePresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.item_control_file_gallery_file;

    protected override void Bind(FileGalleryFileView view) => view.Inject(_presenter);
}
