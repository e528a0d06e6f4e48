/*
 * Binds a FileGalleryCategoryView: the constructor hands the presenter to the ControlBinder base
 * and keeps it, ResourceId names control_file_gallery_category, and Bind passes it to the view's
 * Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Category;

public class FileGalleryCategoryViewBinder : ControlBinder<FileGalleryCategoryView>
{
    private readonly IFileGalleryCategoryPresenter _presenter;

    public FileGalleryCategoryViewBinder(IFileGalleryCategoryPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_file_gallery_category;

    protected override void Bind(FileGalleryCategoryView view) => view.Inject(_presenter);
}
