/*
 * Diagnostic session contract: request starting parameters, report session start and close, and
 * attach or detach a stop listener and a breakpoint receiver.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnection
{
    void RequestStartingParameters();
    void SessionStarted();

    void SessionClosed();

    void SetStopper(IDiagnosticConnectionStopListener listener);

    void RemoveStopper(IDiagnosticConnectionStopListener listener);

    void SetBreakpointReceiver(IDiagnosticBreakpointReceiver receiver);

    void RemoveReceiver(IDiagnosticBreakpointReceiver receiver);
}
