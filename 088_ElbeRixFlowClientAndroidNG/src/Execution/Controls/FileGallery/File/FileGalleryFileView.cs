/*
 * Shows one file in the gallery as a card with its name, a type icon, an optional remove icon and
 * a download spinner, and sends taps to a presenter. Inject stores the presenter and starts its
 * initialize step, and Initialize fills the views and wires the listeners. A tap previews the
 * file, a long press edits it and the remove icon removes it. UpdateIsDownloading switches between
 * the spinner and the remove icon.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Card;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.File;

public class FileGalleryFileView : ControlBase, IFileGalleryFileView
{
    private IFileGalleryFilePresenter _presenter;
    /// <summary>
    /// Kept so UpdateIsDownloading can show the remove icon again once a download ends.
    /// </summary>
    private bool _deletable;
    public FileGalleryFileView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IFileGalleryFilePresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string name, FileGalleryFileType fileType, bool deletable, bool downloading, bool isAnnotationEditable)
    {
        _deletable = deletable;
        FileName.Text = name;
        // Image files get the image icon; every other type gets the generic file icon.
        FileIcon.SetImageResource(fileType == FileGalleryFileType.Image ? Resource.Drawable.ic_image : Resource.Drawable.ic_file);

        FileView.SetOnClickListener(new ActionClickListener(Preview));
        RemoveIcon.Visibility = deletable ? ViewStates.Visible : ViewStates.Gone;
        if (deletable)
            RemoveIcon.SetOnClickListener(new OneTimeActionClickListener(Remove));
        if (isAnnotationEditable)
            FileView.SetOnLongClickListener(new ActionItemLongSelectedListener(Edit));

        // Applied last so that an ongoing download hides the remove icon made visible just above.
        UpdateIsDownloading(downloading);
    }

    private void Edit() => _presenter.OnRequestEdit.Start();
    private void Preview() => _presenter.OnRequestFileViewer.Run();
    private void Remove() => _presenter.OnRequestRemoveFile.Run();

    public void UpdateIsDownloading(bool isDownloading)
    {
        if (isDownloading)
        {
            // During a download the remove icon is hidden even for deletable files.
            RemoveIcon.Visibility = ViewStates.Gone;
            FileDownloadingProgressBar.Visibility = ViewStates.Visible;
            return;
        }

        // When not downloading, the remove icon follows the stored _deletable flag.
        RemoveIcon.Visibility = _deletable ? ViewStates.Visible : ViewStates.Gone;
        FileDownloadingProgressBar.Visibility = ViewStates.Gone;
    }

    /// <summary>
    /// Each view is resolved by id on every access.
    /// </summary>
    private TextView FileName => this.GetView<TextView>(Resource.Id.FileName);
    private ImageView FileIcon => this.GetView<ImageView>(Resource.Id.FileIcon);
    private ImageView RemoveIcon => this.GetView<ImageView>(Resource.Id.RemoveIcon);
    private MaterialCardView FileView => this.GetView<MaterialCardView>(Resource.Id.FileView);
    private ProgressBar FileDownloadingProgressBar => this.ProgressBar(Resource.Id.FileDownloadingProgressBar);
}
