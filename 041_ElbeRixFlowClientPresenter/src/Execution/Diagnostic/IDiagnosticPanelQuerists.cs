/*
 * Read side of the diagnostic panel: variables stream as an IAsyncEnumerable and exports and
 * script values come as ValueTasks, while names, plain values, pinned paths, logging flags and
 * logs are read synchronously.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticPanelQuerists
{
    IAsyncEnumerable<DiagnosticVariable> GetVariables();

    IFlowScriptEvaluatorPresenter GetPresenter();

    ValueTask<string> GetExportTextForAllVariables();

    string GetNameOfVariable(DiagnosticVariable variable);

    ValueTask<string> GetScriptValueOfVariable(DiagnosticVariable variable);

    string GetValueOfVariable(SimpleVariable variable);

    string GetApplicationPath();

    IEnumerable<VariablePath> GetPinnedVariables();

    bool IsLoggingHttp();

    bool IsLoggingUser();

    bool IsLoggingStep();

    List<DiagnosticLog> Logs();
}
