/*
 * Shows the title of a file gallery: Inject stores the presenter and starts its OnInitialize, and
 * Initialize puts the given title into the header's text view.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Header;

/// <summary>
/// The title above the files of a file gallery.
/// </summary>
public class FileGalleryHeaderView : ControlBase, IFileGalleryHeaderView
{
    private IFileGalleryHeaderPresenter _presenter = null!;

    public FileGalleryHeaderView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IFileGalleryHeaderPresenter presenter)
    {
        _presenter = presenter;
        // Started only after the field is set, because ControlPresenter returns this field.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string title) => this.TextView(Resource.Id.fileGalleryHeaderTitle).Text = title;
}
