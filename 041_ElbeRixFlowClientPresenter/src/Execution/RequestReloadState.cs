/*
 * Stores a requested reload's execution id in a SingleUse holder; IfReloadRequested hands its
 * action to that holder and ignores its own execution id argument.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class RequestReloadState : IRequestReloadState
    {
        public void IfReloadRequested(ExecutionId executionId, Action action)
            => _state.Do(_ => action());

        public void RequestReload(ExecutionId executionId)
            => _state.Put(executionId);

        private readonly SingleUse<ExecutionId> _state = new();
    }
}
