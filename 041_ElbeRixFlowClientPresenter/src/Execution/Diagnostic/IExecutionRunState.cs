/*
 * Exposes the current RunMode with both a getter and a setter.
 */
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IExecutionRunState
{
    public RunMode RunMode { get; set; }
}
