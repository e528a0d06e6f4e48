/*
 * Connects the file gallery header layout to its presenter. ResourceId names the layout, and Bind
 * injects the presenter into the view; that presenter is kept from the constructor, which also
 * passes it to the base binder.
 */
using ElbeRix.Flow.Client.Android.NG.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Header;

public class FileGalleryHeaderViewBinder: ControlBinder<FileGalleryHeaderView>
{
    private readonly IFileGalleryHeaderPresenter _presenter;

    public FileGalleryHeaderViewBinder(IFileGalleryHeaderPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.FileGalleryHeaderView;

    protected override void Bind(FileGalleryHeaderView view)
    {
        view.Inject(_presenter);
    }
}
