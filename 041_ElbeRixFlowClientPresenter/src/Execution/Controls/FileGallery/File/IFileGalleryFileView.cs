/*
 * Initialize takes name, FileGalleryFileType, deletability, download state and annotation
 * editability; UpdateIsDownloading later refreshes only the download state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public interface IFileGalleryFileView
    {
        void Initialize(string name, FileGalleryFileType fileType, bool deletable, bool isDownloading, bool isAnnotationEditable);
        void UpdateIsDownloading(bool isDownloading);
    }
}
