/*
 * Supplies labels for the file gallery and its image resize choices from one Translations instance
 * kept since construction. Implementing both IFileGalleryStrings and IResizeStrings lets the same
 * object serve wherever either set of labels is needed.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class FileGalleryStrings : IFileGalleryStrings, IResizeStrings
    {
        private readonly Translations _translations;

        public FileGalleryStrings(Translations translations) {
            _translations = translations;
        }

        /// <summary>
        /// The resize title reads ReduceImageSizeTitle, and the four size options below read
        /// SizeSmall, SizeMedium, SizeLarge and SizeActualSize.
        /// </summary>
        public string ResizeTitle {
            get { return _translations.ReduceImageSizeTitle; }
        }

        /// <summary>
        /// This message, the title, Library, Camera and Cancel read the same translation entries as
        /// CameraStrings does.
        /// </summary>
        public string ChooseMessage {
            get { return _translations.ChooseFileOrTakePicture; }
        }

        public string ChooseTitle {
            get { return _translations.Choose; }
        }

        public string Library {
            get { return _translations.Library; }
        }

        public string Camera {
            get { return _translations.Camera; }
        }

        public string ResizeSmall {
            get { return _translations.SizeSmall; }
        }

        public string ResizeMedium {
            get { return _translations.SizeMedium; }
        }

        public string ResizeLarge {
            get { return _translations.SizeLarge; }
        }

        public string ResizeActualSize {
            get { return _translations.SizeActualSize; }
        }

        public string AddFile {
            get { return _translations.AddFile; }
        }

        public string Cancel {
            get { return _translations.Cancel; }
        }

        /// <summary>
        /// The drop-area text and the browse label map to translations of the same name.
        /// </summary>
        public string FileDropAreaText => _translations.FileDropAreaText;

        public string Browse => _translations.Browse;
    }
}
