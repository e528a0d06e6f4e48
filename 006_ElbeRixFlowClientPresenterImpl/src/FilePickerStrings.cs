/*
 * Supplies translated messages shown when camera access or photo library access is missing. They
 * are read from the Translations instance given at construction.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class FilePickerStrings : IFilePickerStrings
    {
        private readonly Translations _translations;

        public FilePickerStrings(Translations translations)
        {
            _translations = translations;
        }
        
        public String CameraAccessMissing => _translations.MissingCameraAccess;
        public String PhotoLibraryAccessMissing => _translations.MissingPhotoLibraryAccess;
    }
}
