/*
 * Single query that reports whether diagnostics are enabled.
 */
namespace ElbeRix.Flow.Client.Presenter.Diagnostic;

public interface IDiagnosticEnabledChecker
{
    bool HasDiagnosticEnabled();
}
