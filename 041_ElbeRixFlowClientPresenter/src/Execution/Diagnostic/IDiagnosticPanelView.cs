/*
 * Rendering callbacks for the diagnostic panel. OnStart receives the full initial state, including
 * pinned paths as a HashSet and all three tracing flags. Refresh sends only the step path,
 * variables, logs and evaluator presenter, so tracing flags reach the view through the toggle
 * callbacks.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticPanelView
{
    void OnStart(
        string stepPath,
        IReadOnlyCollection<DiagnosticVariable> rootVariables,
        HashSet<VariablePath> pinnedVariables,
        List<DiagnosticLog> logs,
        bool isTracingUser,
        bool isTracingStep,
        bool isTracingHttp,
        IFlowScriptEvaluatorPresenter presenter);

    void Refresh(string stepPath, IReadOnlyCollection<DiagnosticVariable> variables, List<DiagnosticLog> logs, IFlowScriptEvaluatorPresenter presenter);

    void OnExport(string text);

    void OnTraceUserToggle(bool isTracing);

    void OnTraceHttpToggle(bool isTracing);

    void OnTraceStepToggle(bool isTracing);

    void OnClearLogs();
}
