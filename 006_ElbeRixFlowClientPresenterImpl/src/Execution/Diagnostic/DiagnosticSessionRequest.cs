/*
 * Pairs a Result of DiagnosticSessionId or string, fixed at construction, with the LinkEvent it
 * belongs to. A consumer reads the result, then calls SetHandled to mark that event.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class DiagnosticSessionRequest(
    Result<DiagnosticSessionId, string> data,
    LinkEvent linkEvent

) : IDiagnosticSessionRequest
{
    public Result<DiagnosticSessionId, string> GetDiagnosticSessionData()
        => _data;

    /// <summary>
    /// Forwards straight to the LinkEvent; nothing here guards against repeated calls.
    /// </summary>
    public void SetHandled()
    {
        _linkEvent.SetHandled();
    }

    private readonly Result<DiagnosticSessionId, string> _data = data;
    private readonly LinkEvent _linkEvent = linkEvent;
}
