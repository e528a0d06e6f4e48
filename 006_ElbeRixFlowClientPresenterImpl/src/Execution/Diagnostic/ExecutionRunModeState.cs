/*
 * Holds the current execution RunMode, which starts as Development until a caller sets it.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class ExecutionRunModeState : IExecutionRunState
{
    public RunMode RunMode { get; set; } = RunMode.Development;
}
