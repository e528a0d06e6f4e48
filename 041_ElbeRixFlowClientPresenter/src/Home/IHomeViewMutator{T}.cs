using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

/// <summary>
/// Write side of the home screen; T is the result of each call.
/// </summary>
public interface IHomeViewMutator<T>
{
    Task<T> Reload();

    Task<T> StartWorkflow(Guid workflowId);

    Task<T> StartWorkflow(Guid workflowId, IDictionary<string, string> parameters);

    Task<T> StartInboxItem(InboxId inboxId, InboxTaskId taskId);

    Task<T> RestartWorkflow(Guid workflowId);

    Task<T> StopWorkflow(Guid workflowId);

    Task UpdateDeviceToken();
}
