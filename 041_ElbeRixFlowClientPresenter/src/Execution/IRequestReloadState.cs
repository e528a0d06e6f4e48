/*
 * Per-execution reload state: RequestReload marks an execution id, and IfReloadRequested takes an
 * action for the same id.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IRequestReloadState
    {
        void IfReloadRequested(Guid executionId, Action action);

        void RequestReload(Guid executionId);
    }
}
