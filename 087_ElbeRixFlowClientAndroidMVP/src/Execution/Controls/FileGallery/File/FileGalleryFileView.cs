/*
 * Android view for one file entry in the file gallery: it shows the file name and a type icon, and
 * turns taps into presenter commands. Inject stores the presenter and starts its initialize
 * command. Initialize fills the row, records whether the file may be removed, and wires a card tap
 * to OnRequestFileViewer and a remove-icon tap to OnRequestRemoveFile. Download state and the
 * deletable flag together decide what is shown: while downloading, the progress bar replaces the
 * remove icon, and afterwards the icon returns only for deletable files.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Google.Android.Material.Card;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.FileGallery.File
{
    public class FileGalleryFileView : ControlBase, IFileGalleryFileView
    {
        private IFileGalleryFilePresenter _presenter;
        /// <summary>
        /// Read by UpdateIsDownloading to decide whether the remove icon comes back after a
        /// download ends.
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

        public void Initialize(string name, FileGalleryFileType fileType, bool deletable, bool downloading)
        {
            _deletable = deletable;
            FileName.Text = name;
            // Only IMAGE gets the image icon; every other type shows the description icon.
            FileIcon.SetImageResource(fileType == FileGalleryFileType.IMAGE
                ? Resource.Drawable.ic_vector_image
                : Resource.Drawable.ic_vector_description);

            FileView.SetOnClickListener(new ActionClickListener(Preview));
            RemoveIcon.Visibility = deletable ? ViewStates.Visible : ViewStates.Gone;
            // The remove listener is attached only for deletable files, which is the only case in
            // which the icon is ever made visible.
            if (deletable)
                RemoveIcon.SetOnClickListener(new OneTimeActionClickListener(Remove));
            
            // Applied last, so a running download hides the remove icon that was just made
            // visible.
            UpdateIsDownloading(downloading);
        }

        private void Preview() => _presenter.OnRequestFileViewer.Run();
        private void Remove() => _presenter.OnRequestRemoveFile.Run();

        public void UpdateIsDownloading(bool isDownloading)
        {
            if (isDownloading)
            {
                RemoveIcon.Visibility = ViewStates.Gone;
                FileDownloadingProgressBar.Visibility = ViewStates.Visible;
            }
            else
            {
                RemoveIcon.Visibility = _deletable ? ViewStates.Visible : ViewStates.Gone;
                FileDownloadingProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each of these properties finds its child view again on every access.
        /// </summary>
        private global::Android.Widget.TextView FileName => View<global::Android.Widget.TextView>(Resource.Id.fileName);
        private global::Android.Widget.ImageView FileIcon => View<global::Android.Widget.ImageView>(Resource.Id.fileTypeIcon);
        private global::Android.Widget.ImageView RemoveIcon => View<global::Android.Widget.ImageView>(Resource.Id.fileRemoveIcon);
        private MaterialCardView FileView => View<MaterialCardView>(Resource.Id.fileGalleryFileCard);
        private global::Android.Widget.ProgressBar FileDownloadingProgressBar => this.ProgressBar(Resource.Id.fileLoadingProgressbar);
    }
}
