/*
 * Stores a reload request for an execution id in a SingleUse holder, and later hands an id to that
 * holder, which decides whether the given action runs.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// A simple implementation of <see cref="IRequestReloadState"/>.
    /// </summary>
    public class ReloadRequestState : IRequestReloadState
    {
        private readonly SingleUse<Guid> _state = new SingleUse<Guid>();

        public void IfReloadRequested(Guid executionId, Action action)
        {
            _state.DoWithT(executionId, _ => action.Invoke());
        }

        public void RequestReload(Guid executionId)
        {
            _state.Put(executionId);
        }
    }
}
