/*
 * Categories of diagnostic log entries: HTTP, step, error and user.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public enum DiagnosticLogType
{
    Http,
    Step,
    Error,
    User
}
