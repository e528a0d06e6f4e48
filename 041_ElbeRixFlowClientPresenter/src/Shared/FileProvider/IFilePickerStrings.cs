/*
 * Messages for missing camera or photo library access.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public interface IFilePickerStrings
    {
        string CameraAccessMissing { get;  }
        string PhotoLibraryAccessMissing { get;  }
    }
}
