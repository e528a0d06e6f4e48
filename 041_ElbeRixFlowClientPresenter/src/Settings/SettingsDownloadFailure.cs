/*
 * Reasons a settings download can fail: nothing found, the download failed, or parsing failed.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings;

public enum SettingsDownloadFailure
{
    NothingFound,
    DownloadFailed,
    ParsingFailed,
}
