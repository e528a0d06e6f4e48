/*
 * Supplies the home navigation screen's labels by reading each one from the injected Translations
 * on every access. Several properties read a differently named entry: UserName reads UserId,
 * HandScannerText reads ScannerSettings, and StartWorkflowQuestion reads StartExecutionQuestion.
 * SettingsText and Settings both read the same Settings entry.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.HomeNav
{
    public class HomeNavControllerStrings : IHomeNavControllerStrings
    {
        /// <summary>
        /// Nothing is cached here, so every getter reads its text from this object at the time of
        /// the call.
        /// </summary>
        private readonly Translations _translations;

        public HomeNavControllerStrings(Translations translations)
        {
            _translations = translations;
        }

        public string HomeText => _translations.Home;

        public string OfflineText => _translations.Offline;
        public string SettingsText => _translations.Settings;

        public string ServerInfoText => _translations.ServerInfo;
        public string HandScannerText => _translations.ScannerSettings;

        public string HelpText => _translations.Help;
        public string LogOutText => _translations.LogOut;

        public string StartWorkflowQuestion => _translations.StartExecutionQuestion;
        public string AwaitingExecution => _translations.AwaitingExecution;
        public string ConfirmLogout => _translations.ConfirmLogout;
        public string AreYouSure => _translations.AreYouSure;
        public string Yes => _translations.Yes;
        public string No => _translations.No;
        public string More => _translations.More;

        public string UserName => _translations.UserId;
        public string ServerName => _translations.ServerName;
        public string ServerVersion => _translations.ServerVersion;
        public string AppVersion => _translations.AppVersion;
        public string ServerAddress => _translations.ServerAddress;
        public string Settings => _translations.Settings;
        public string Menu => _translations.Menu;
    }
}
