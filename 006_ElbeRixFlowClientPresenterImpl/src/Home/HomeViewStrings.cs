/*
 * Supplies the home view's labels by reading each one from the injected Translations on every
 * property access. Most labels map one to one to a translation, while SearchHint is taken from
 * Search and ServerInfoSettings is built from two translations.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home
{
    public class HomeViewStrings : IHomeViewStrings
    {
        private readonly Translations _translations;


        public HomeViewStrings(Translations translations)
        {
            _translations = translations;
        }


        public string Paused => _translations.Paused;


        public string More => _translations.More;


        public string Restart => _translations.Restart;


        public string Quit => _translations.Quit;


        public string Run => _translations.Run;


        public string UpdateMenuText => _translations.UpdateMenuText;


        public string PreferencesUpdated => _translations.PreferencesUpdated;


        public string PreferenceUpdateFailed => _translations.PreferenceUpdateFailed;


        /// <summary>
        /// Joins the ServerInfo and Settings translations with " &amp; " between them, so both
        /// parts follow the active Translations.
        /// </summary>
        public string ServerInfoSettings => $"{_translations.ServerInfo} & {_translations.Settings}";


        public string SearchHint => _translations.Search;


        public string Cancel => _translations.Cancel;


        public string Done => _translations.Done;


        public string Options => _translations.Options;
    }
}
