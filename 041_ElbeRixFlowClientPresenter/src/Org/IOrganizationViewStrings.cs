/*
 * Localized texts for the organization view, including titles and messages that warn about
 * switching organization while work items are syncing or pending, with SwitchAnyway and Cancel
 * choices.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Org;

public interface IOrganizationViewStrings : IStrings
{
    string SelectOrganizationText { get; }
    string SearchHint { get; }
    string SignOut { get; }
    string Back { get; }
    string WorkItemsSyncingInProgressWarningTitle { get; }
    string WorkItemsSyncingSwitchOrganizationWarning { get; }
    string WorkItemsPendingWarningTitle { get; }
    string WorkItemsPendingWarning { get; }
    string SwitchAnyway { get; }
    string Cancel { get; }
}
