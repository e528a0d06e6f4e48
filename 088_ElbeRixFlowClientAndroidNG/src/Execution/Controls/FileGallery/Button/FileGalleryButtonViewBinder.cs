/*
 * Binds a FileGalleryButtonView to its presenter: the presenter goes to the ControlBinder base and
 * is kept, ResourceId names the item_control_file_gallery_button layout, and Bind passes it to
 * Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Button;

public class FileGalleryButtonViewBinder : ControlBinder<FileGalleryButtonView>
{
    private readonly IFileGalleryButtonPresenter _presenter;

    public FileGalleryButtonViewBinder(IFileGalleryButtonPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.item_control_file_gallery_button;

    protected override void Bind(FileGalleryButtonView view) => view.Inject(_presenter);
}
