/*
 * Reads the title of a file gallery header.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header
{
    public interface IFileGalleryHeaderQuerist
    {
        string Title();
    }
}
