/*
 * Asynchronous notification actions returning a caller-chosen TResponse: reloading executions or
 * continuing a handover workflow by id.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public interface INotificationViewMutator<TResponse>
    {
        Task<TResponse> ReloadExecutions();
        Task<TResponse> ContinueHandoverWorkflow(Guid id);
    }
}
