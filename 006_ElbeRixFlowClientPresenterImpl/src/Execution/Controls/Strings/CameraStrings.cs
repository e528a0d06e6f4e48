/*
 * Supplies the camera control's labels, prompts and permission messages, each property reading one
 * entry from the Translations instance given to the constructor. Unlike the Func-based string
 * classes here, it keeps one Translations reference for its whole lifetime.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class CameraStrings : ICameraStrings
    {
        private readonly Translations _translations;

        public CameraStrings(Translations translations) {
            _translations = translations;
        }

        /// <summary>
        /// The choose message and title read ChooseFileOrTakePicture and Choose, the same entries
        /// FileGalleryStrings uses, so both controls show matching prompts.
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

        public string SelectCamera => _translations.SelectCamera;

        public string ChooseFile => _translations.ChooseFile;

        public string Cancel => _translations.Cancel;
        /// <summary>
        /// The capture, retake, blocked-access, enable-permission and no-cameras texts each map to
        /// the translation of the same name.
        /// </summary>
        public string CameraRetakeImageText => _translations.CameraRetakeImageText;
        public string CameraCaptureImageText => _translations.CameraCaptureImageText;
        public string CameraAccessBlockedText => _translations.CameraAccessBlockedText;
        public string EnableCameraPermissionsText => _translations.EnableCameraPermissionsText;

        public string NoCamerasText => _translations.NoCamerasText;
    }
}
