/*
 * Supplies the image viewer's open, close and invalid-image texts, reading OpenInImageApp, Close
 * and InvalidImageText from the Translations instance given at construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class ImageViewerStrings : IImageViewerStrings
    {
        private readonly Translations _translations;

        public ImageViewerStrings(Translations translations) {
            _translations = translations;
        }

        public string OpenText => _translations.OpenInImageApp;
        public string CloseText => _translations.Close;
        public string InvalidImageText => _translations.InvalidImageText;
    }
}
