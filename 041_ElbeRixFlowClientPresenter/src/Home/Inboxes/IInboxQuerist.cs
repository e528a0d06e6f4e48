/*
 * Reads one inbox's identity, display data, errors, expired data and current InboxState, raises
 * OnInboxStateUpdate, and finds a started task's execution id by app id and key.
 */
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxQuerist
{
    AppId Id();
    string Title();
    string Icon();
    string Color();
    bool HasErrors();
    IMaybe<ApplicationPackageId> GetPackageId();
    ValueTask<bool> HasAnyExpiredData();
    Task<InboxState> GetCurrentState();
    event EventHandler<InboxState> OnInboxStateUpdate;
    Task<IMaybe<ExecutionId>> ExecutionIdOfStartedInboxTask(AppId appId, string key);
}
