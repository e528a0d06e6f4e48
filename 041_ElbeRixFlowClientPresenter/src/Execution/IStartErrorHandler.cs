/*
 * Receives start exceptions; IExecutionQuerist.LinkedWorkflow takes one as an argument.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IStartErrorHandler
    {
        void HandleStartError(Exception ex);
    }
}
