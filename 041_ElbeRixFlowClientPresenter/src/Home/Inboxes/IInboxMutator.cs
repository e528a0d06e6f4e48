/*
 * Inbox actions: two refreshes, one able to ignore expired data, and a version update.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxMutator
{
    Task StartTransitionRefresh();
    Task ManualRefreshInbox(bool ignoreExpiredIfAllowed);
    void UpdateToLatestVersion();
}
