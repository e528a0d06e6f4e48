/*
 * Error is the first member, so it is the default Severity, value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public enum Severity
{
    Error,
    Warning
}
