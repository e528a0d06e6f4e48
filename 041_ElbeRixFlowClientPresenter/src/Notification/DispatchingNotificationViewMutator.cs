/*
 * Wraps a notification mutator so that its Response results for reloading executions and for
 * continuing a handover workflow come back as CommandResult values. Each value is produced by the
 * error dispatcher from the awaited Response.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public class DispatchingNotificationViewMutator : INotificationViewMutator<CommandResult>
    {
        private readonly INotificationViewMutator<Response> _inner;
        private readonly IErrorDispatcher _dispatcher;

        public DispatchingNotificationViewMutator(INotificationViewMutator<Response> inner,
            IErrorDispatcher dispatcher)
        {
            _inner = inner;
            _dispatcher = dispatcher;
        }

        public async Task<CommandResult> ReloadExecutions()
        {
            return await Dispatch(_inner.ReloadExecutions());
        }

        public async Task<CommandResult> ContinueHandoverWorkflow(System.Guid id)
        {
            return await Dispatch(_inner.ContinueHandoverWorkflow(id));
        }

        /// <summary>
        /// Both calls share this step, so a change to error handling here affects each of them.
        /// </summary>
        private async Task<CommandResult> Dispatch(Task<Response> task)
        {
            return await task.Select(_dispatcher.DispatchOnError);
        }
    }
}
