/*
 * Exposes the diagnostic panel's user actions as presenter actions bound to an
 * IDiagnosticPanelView, covering initialization, refresh, variable reads, pinning, trace toggles
 * and log text.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
public interface IDiagnosticPanelPresenter : IPagePresenter<IDiagnosticPanelView>, IViewPresenter<IDiagnosticPanelView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction OnRefresh { get; }
    IPresenterAction ClearLogs { get; }
    /// <summary>
    /// GetNameOf and GetScriptValueOf take any DiagnosticVariable, while GetValueOf accepts only a
    /// SimpleVariable.
    /// </summary>
    IPresenterAction<DiagnosticVariable> GetNameOf { get; }
    IPresenterAction<SimpleVariable> GetValueOf { get; }
    IPresenterAction<DiagnosticVariable> GetScriptValueOf { get; }
    IPresenterAction GetTextOfAllValues { get; }
    IPresenterAction<VariablePath> PinVariable { get; }
    IPresenterAction<VariablePath> UnpinVariable { get; }
    IPresenterAction<bool> SetUserTracing { get; }
    IPresenterAction<bool> SetHttpTracing { get; }
    IPresenterAction<bool> SetStepTracing { get; }
    IPresenterAction<DiagnosticLog> GetLogText { get; }
}
