/*
 * Localized texts for the environment page: heading, search hint, log out, organizations and back,
 * plus the titles, messages, and Cancel and Switch anyway buttons of the sync-ongoing and
 * pending-work warnings.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Env;

public interface IEnvironmentViewStrings : IStrings
{
    string SelectEnvironmentText { get; }
    string SearchHint { get; }
    string Logout { get; }
    string OrganizationsText { get; }
    string Back { get; }
    string WorkItemsSyncingInProgressWarningTitle { get; }
    string WorkItemsSyncingSwitchEnvironmentWarning { get; }
    string WorkItemsPendingWarningTitle { get; }
    string WorkItemsPendingWarning { get; }
    string SwitchAnyway { get; }
    string Cancel { get; }
}
