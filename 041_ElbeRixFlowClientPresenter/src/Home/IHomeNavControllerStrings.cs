/*
 * Texts on the home navigation screen: the menu entries, the offline and awaiting-execution
 * notices, and the wording of the start-workflow and log-out confirmations.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeNavControllerStrings : IStrings
{
    string AwaitingExecution { get; }
    string HandScannerText { get; }
    string HelpText { get; }
    string HomeText { get; }
    string LogOutText { get; }
    string OfflineText { get; }
    string ServerInfoText { get; }
    string SettingsText { get; }
    string StartWorkflowQuestion { get; }
    string ConfirmLogout { get; }
    string AreYouSure { get; }
    string Yes { get; }
    string No { get; }
}
