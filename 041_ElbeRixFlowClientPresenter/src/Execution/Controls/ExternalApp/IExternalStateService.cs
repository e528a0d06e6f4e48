/*
 * Stores a control Guid and an execution Guid together and reads each back through a Try method
 * returning a bool with the Guid as an out value.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalStateService
    {
        void SaveState(Guid controlId, Guid executionId);
        bool TryGetControlId(out Guid id);
        bool TryGetExecutionId(out Guid id);
    }
}
