/*
 * Why a preference download failed: nothing found, download failed or parsing failed.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public enum PreferencesDownloadFailure
    {
        NothingFound,
        DownloadFailed,
        ParsingFailed
    }
}
