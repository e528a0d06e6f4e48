/*
 * Declares one callback for when a diagnostic session stops.
 */
using ElbeRix.Flow.Client.Presenter.Home;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionStopListener
{
    void SessionStopped();
}
