/*
 * Yields a diagnostic session id or a string error, and can be marked handled.
 */
using Client.Glossary;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticSessionRequest
{
    Result<DiagnosticSessionId, string> GetDiagnosticSessionData();

    void SetHandled();
}
