/*
 * Messages for a missing activity, a missing permission or a file read error.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public interface IFilePreviewStrings
    {
        string MissingActivityError { get; }
        string MissingPermission { get; }
        string ErrorReadingFile { get; }
    }
}
