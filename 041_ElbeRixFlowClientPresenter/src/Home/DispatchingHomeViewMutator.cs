/*
 * Adapts the home screen's and the home navigation's Response-returning mutators into ones that
 * return CommandResult. Each call goes unchanged to the wrapped mutator, and once its task
 * finishes, the Response is handed to the error dispatcher's DispatchOnError, whose return value
 * becomes the caller's result. The wrapped mutator and the dispatcher are set once in the
 * constructor and are shared by every call.
 */
using ElbeRix.Flow.Client.Presenter.Services;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    /// <summary>
    /// Wraps a Response-returning home mutator so every result passes through the error dispatcher
    /// and callers see only a CommandResult.
    /// </summary>
    public class DispatchingHomeViewMutator : IHomeViewMutator<CommandResult>
    {
        /// <summary>
        /// Does the actual work; this class only reshapes what it returns.
        /// </summary>
        private readonly IHomeViewMutator<Response> _inner;
        private readonly IErrorDispatcher _dispatcher;

        public DispatchingHomeViewMutator(IHomeViewMutator<Response> inner, IErrorDispatcher dispatcher)
        {
            _inner = inner;
            _dispatcher = dispatcher;
        }

        public Task<CommandResult> Reload() => Dispatch(_inner.Reload());

        public Task<CommandResult> StartWorkflow(Guid workflowId) => Dispatch(_inner.StartWorkflow(workflowId));

        public Task<CommandResult> StartWorkflow(Guid workflowId, IDictionary<string, string> parameters) =>
            Dispatch(_inner.StartWorkflow(workflowId, parameters));

        public Task<CommandResult> StartInboxItem(InboxId inboxId, InboxTaskId taskId) =>
            Dispatch(_inner.StartInboxItem(inboxId, taskId));

        public Task<CommandResult> RestartWorkflow(Guid workflowId) => Dispatch(_inner.RestartWorkflow(workflowId));

        public Task<CommandResult> StopWorkflow(Guid workflowId) => Dispatch(_inner.StopWorkflow(workflowId));

        /// <summary>
        /// Goes straight to the inner mutator without the dispatcher, since there is no Response to
        /// dispatch; any failure reaches the caller as the task's own outcome.
        /// </summary>
        public Task UpdateDeviceToken() => _inner.UpdateDeviceToken();

        /// <summary>
        /// Shared by every call that has a result, so each one has its Response turned into a
        /// CommandResult by DispatchOnError in the same way.
        /// </summary>
        private async Task<CommandResult> Dispatch(Task<Response> task) => await task.Select(_dispatcher.DispatchOnError);
    }

    /// <summary>
    /// The same for the home navigation's mutator.
    /// </summary>
    public class DispatchingHomeNavMutator : IHomeNavControllerMutator<CommandResult>
    {
        /// <summary>
        /// The navigation mutator has only the StartWorkflow overload with parameters, so that is
        /// the only call wrapped here.
        /// </summary>
        private readonly IHomeNavControllerMutator<Response> _inner;
        private readonly IErrorDispatcher _dispatcher;

        public DispatchingHomeNavMutator(IHomeNavControllerMutator<Response> inner, IErrorDispatcher dispatcher)
        {
            _inner = inner;
            _dispatcher = dispatcher;
        }

        public async Task<CommandResult> StartWorkflow(Guid workflowId, IDictionary<string, string> parameters) =>
            await _inner.StartWorkflow(workflowId, parameters).Select(_dispatcher.DispatchOnError);
    }
}
