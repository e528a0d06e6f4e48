/*
 * Supplies the profile view's display texts. Nothing is copied at construction, because each
 * getter reads its text from the injected Translations when it is accessed.
 */
using ElbeRix.Flow.Client.Presenter.Profile;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Profile
{
    public class ProfileViewStrings(Translations translation) : IProfileViewStrings, IStrings
    {
        /// <summary>
        /// Some property names differ from the Translations member they read. For example,
        /// LogOutText reads LogOut and SettingsText reads Settings.
        /// </summary>
        public string LogOutText => translation.LogOut;

        public string ConfirmLogout => translation.ConfirmLogout;
        public string ProfileText => translation.ProfileText;
        public string SwitchOrganizationText => translation.SwitchOrganizationText;
        public string SwitchEnvironmentText => translation.SwitchEnvironmentText;
        public string SettingsText => translation.Settings;
        public string ApplicationSettingsText => translation.ApplicationSettings;
        public string ScannerSettingsText => translation.ScannerSettings;

        /// <summary>
        /// The four warning texts form title and message pairs, one pair for syncing in progress
        /// and one for pending work items.
        /// </summary>
        public string WorkItemsSyncingInProgressWarningTitle => translation.WorkItemsSyncingInProgressWarningTitle;

        public string WorkItemsPendingWarningTitle => translation.WorkItemsPendingWarningTitle;

        public string WorkItemsSyncingLogoutWarning => translation.WorkItemsSyncingLogoutWarning;

        public string WorkItemsPendingWarning => translation.WorkItemsPendingWarning;

        /// <summary>
        /// These short answer texts are exposed alongside the warnings above.
        /// </summary>
        public string AreYouSure => translation.AreYouSure;

        public string Yes => translation.Yes;

        public string No => translation.No;

        public string SwitchAnyway => translation.SwitchAnyway;

        public string LogOutAnyway => translation.LogOutAnyway;

        public string Cancel => translation.Cancel;

        public string EmailText => translation.EmailText;

        public string MyAccountText => translation.MyAccountText;
    }
}
