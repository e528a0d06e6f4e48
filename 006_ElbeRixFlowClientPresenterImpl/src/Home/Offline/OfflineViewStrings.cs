/*
 * Supplies the offline screen's labels by forwarding each property to the matching entry of the
 * injected translations, read again on every access; NoData reads the NoDataToShow entry.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    public class OfflineViewStrings : IOfflineViewStrings
    {
        readonly Translations _translations;

        public OfflineViewStrings(Translations translations)
        {
            _translations = translations;
        }

        public string CouldNotDownload => _translations.CouldNotDownload;

        public string MyOfflineData => _translations.MyOfflineData;

        public string MyWork => _translations.MyWork;

        public string TryAgain => _translations.TryAgain;

        public string Delete => _translations.Delete;

        public string Downloading => _translations.Downloading;

        public string NoData => _translations.NoDataToShow;

        public string TapToDownload => _translations.TapToDownload;
    }
}
