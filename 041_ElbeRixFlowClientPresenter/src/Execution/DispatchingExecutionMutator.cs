/*
 * Forwards every execution call to an inner mutator. MoveForward and Reload are the only calls
 * whose results are changed: the inner Response is handed to the dispatcher's DispatchOnError, and
 * what that returns becomes the CommandResult. Every other member returns the inner task or result
 * unchanged.
 */
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// Wraps a Response-returning execution mutator so every result passes through the error
    /// dispatcher and the execution screen sees only a CommandResult.
    /// </summary>
    public class DispatchingExecutionMutator : IExecutionMutator<CommandResult>
    {
        private readonly IExecutionMutator<Response> _inner;
        private readonly IErrorDispatcher _dispatcher;

        public DispatchingExecutionMutator(IExecutionMutator<Response> inner, IErrorDispatcher dispatcher)
        {
            _inner = inner;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// The progress, checkpoint and pinned-step callbacks go to the inner mutator untouched.
        /// Only the final Response, once the inner task yields it, passes through the dispatcher.
        /// </summary>
        public Task<CommandResult> MoveForward(Action<IMaybe<string>> onProgressMessage, Action<string, string> onCheckpoint,
            Action<IPinnedStepQuerist> onPinnedStepAdded, Action<IEnumerable<PinnedStepId>> onPinnedStepRemoved) =>
            _inner.MoveForward(onProgressMessage, onCheckpoint, onPinnedStepAdded, onPinnedStepRemoved).Select(_dispatcher.DispatchOnError);

        /// <summary>
        /// Quitting, pausing and moving back return the inner tasks directly, so their outcomes are
        /// not routed through the dispatcher.
        /// </summary>
        public Task QuitAll() => _inner.QuitAll();

        public Task QuitLocal() => _inner.QuitLocal();

        public Task Pause() => _inner.Pause();

        public Task<IReadOnlyCollection<PinnedStepId>> MoveBack() => _inner.MoveBack();

        public Task<CommandResult> Reload() => _inner.Reload().Select(_dispatcher.DispatchOnError);

        public void StartTriggers(IPublisher refreshScreen, Action<string> onFailure, Func<Task<bool>> preCheck) =>
            _inner.StartTriggers(refreshScreen, onFailure, preCheck);

        public void StopTriggers() => _inner.StopTriggers();
    }
}
