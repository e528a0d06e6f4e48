/*
 * Declares diagnostic panel state changes: async pinning and unpinning of variables by path,
 * toggles for user, HTTP and step logging, and clearing logs.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticPanelMutator
{
    Task PinVariable(VariablePath path);

    Task UnpinVariable(VariablePath path);

    void SetUserLogging(bool shouldLog);

    void SetHttpLogging(bool shouldLog);

    void SetStepLogging(bool shouldLog);

    void ClearLogs();
}
