/*
 * Supplies a fixed title, given at construction, to the gallery header presenter.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryHeaderBridge : IFileGalleryHeaderQuerist
    {
        private readonly string _title;

        public FileGalleryHeaderBridge(string title)
        {
            _title = title;
        }

        public string Title()
        {
            return _title;
        }
    }
}
