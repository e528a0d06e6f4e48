/*
 * Three-way outcome of a diagnostic entry: success, ok or failure.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public enum DiagnosticResult
{
    Success,
    Ok,
    Failure
}
