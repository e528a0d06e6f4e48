/*
 * Localized texts for the profile view and its settings links. It also holds warning titles and
 * messages about logging out or switching while work items sync or are pending, and answers such
 * as Yes, No, SwitchAnyway, LogOutAnyway and Cancel.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Profile;

public interface IProfileViewStrings : IStrings
{
    string LogOutText { get; }
    string ConfirmLogout { get; }
    string ProfileText { get; }
    string SwitchOrganizationText { get; }
    string SwitchEnvironmentText { get; }
    string SettingsText { get; }
    string ApplicationSettingsText { get; }
    string ScannerSettingsText { get; }
    string WorkItemsSyncingInProgressWarningTitle { get; }
    string WorkItemsPendingWarningTitle { get; }
    string WorkItemsSyncingLogoutWarning { get; }
    string WorkItemsPendingWarning { get; }
    string AreYouSure { get; }
    string Yes { get; }
    string No { get; }
    string SwitchAnyway { get; }
    string LogOutAnyway { get; }
    string Cancel { get; }
    string EmailText { get; }
    string MyAccountText { get; }
}
