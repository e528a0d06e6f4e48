/*
 * Forwards file picker messages from Translations, and the two access properties map to members
 * whose names put Missing first.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
public class FilePickerStrings(Translations translations) : IFilePickerStrings
{
    public string CameraAccessMissing => translations.MissingCameraAccess;
    public string PhotoLibraryAccessMissing => translations.MissingPhotoLibraryAccess;
    public string CouldNotAddFile => translations.CouldNotAddFile;
}
