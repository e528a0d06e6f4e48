/*
 * Extends the connection with reporting authentication mismatch messages and attaching or
 * detaching a starter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionHandler : IDiagnosticConnection
{
    void AuthenticationMismatch(string message);

    void SetStarter(IDiagnosticConnectionStarter starter);

    void RemoveStarter(IDiagnosticConnectionStarter starter);
}
