/*
 * Receives a file gallery header's title in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header
{
    public interface IFileGalleryHeaderView
    {
        void Initialize(string title);
    }
}
