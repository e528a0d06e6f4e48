/*
 * Connects the diagnostic panel's view to a read-side querist and a write-side mutator. Each
 * private handler is wrapped as a presenter action and exposed through a property. Handlers either
 * read data and post it to the view, or change state through the mutator and then post the new
 * value. Initialize sends the full starting state, including pinned variables and tracing flags.
 * Refresh resends only the path, variables, logs and presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public class DiagnosticPanelViewPresenter
    : PagePresenter<IDiagnosticPanelView>,
        IDiagnosticPanelPresenter
{
    /// <summary>
    /// Read side: supplies variables, logs, pinned paths, tracing flags and export text.
    /// </summary>
    private readonly IDiagnosticPanelQuerists _querist;

    /// <summary>
    /// Write side: pin and unpin, tracing switches and clearing logs.
    /// </summary>
    private readonly IDiagnosticPanelMutator _mutator;

    public DiagnosticPanelViewPresenter(
        IDiagnosticPanelQuerists querist,
        IDiagnosticPanelMutator mutator,
        IUIThreadRunner uiThreadRunner,
        PresenterActionFactory presenterActionFactory
    )
        : base(uiThreadRunner, presenterActionFactory)
    {
        _querist = querist;
        _mutator = mutator;

        // Each handler is wrapped once here, so the view reaches these private methods only
        // through the matching property.
        OnInitialize = CreateAction(Initialize);
        OnRefresh = CreateAction(Refresh);

        GetNameOf = this.CreateAction<DiagnosticVariable>(GetName);
        GetValueOf = this.CreateAction<SimpleVariable>(GetValue);
        GetScriptValueOf = this.CreateAction<DiagnosticVariable>(GetScriptValue);
        GetTextOfAllValues = CreateAction(GetAllValues);

        PinVariable      = this.CreateAction<VariablePath>(PinVariablePath);
        UnpinVariable    = this.CreateAction<VariablePath>(UnpinVariablePath);

        SetHttpTracing   = this.CreateAction<bool>(SetHttpTracingState);
        SetStepTracing   = this.CreateAction<bool>(SetStepTracingState);
        SetUserTracing   = this.CreateAction<bool>(SetUserTracingState);

        ClearLogs        = CreateAction(ClearStoredLogs);

        GetLogText       = this.CreateAction<DiagnosticLog>(GetExportTextForLog);
    }

    public IPresenterAction OnInitialize { get; }
    public IPresenterAction OnRefresh { get; }

    public IPresenterAction ClearLogs { get; }
    public IPresenterAction<DiagnosticVariable> GetNameOf { get; }
    public IPresenterAction<SimpleVariable> GetValueOf { get; }
    public IPresenterAction<DiagnosticVariable> GetScriptValueOf { get; }
    public IPresenterAction GetTextOfAllValues { get; }

    public IPresenterAction<VariablePath> PinVariable { get; }
    public IPresenterAction<VariablePath> UnpinVariable { get; }
    public IPresenterAction<bool> SetUserTracing { get; }
    public IPresenterAction<bool> SetHttpTracing { get; }
    public IPresenterAction<bool> SetStepTracing { get; }
    public IPresenterAction<DiagnosticLog> GetLogText { get; }

    private async Task Initialize()
    {
        // The async sequence is fully awaited before posting. The other querist reads run inside
        // the posted callback, so they take their values when it runs.
        List<DiagnosticVariable> variables = await _querist.GetVariables().ToListAsync();

        View.Post(view =>
        {
            view.OnStart(
                _querist.GetApplicationPath(),
                variables,
                _querist.GetPinnedVariables().ToHashSet(),
                _querist.Logs(),
                _querist.IsLoggingUser(),
                _querist.IsLoggingStep(),
                _querist.IsLoggingHttp(),
                _querist.GetPresenter()
            );
        });
    }

    private async Task Refresh()
    {
        // Pinned variables and tracing flags are not resent here. Only Initialize delivers them.
        List<DiagnosticVariable> variables = await _querist.GetVariables().ToListAsync();

        View.Post(view =>
        {
            view.Refresh(
                _querist.GetApplicationPath(),
                variables,
                _querist.Logs(),
                _querist.GetPresenter()
            );
        });
    }

    /// <summary>
    /// Completes synchronously. Every export handler in this class delivers its text through
    /// view.OnExport.
    /// </summary>
    private Task GetName(DiagnosticVariable variable)
    {
        var name = _querist.GetNameOfVariable(variable);

        View.Post(view =>
        {
            view.OnExport(name);
        });

        return Task.CompletedTask;
    }

    private Task GetValue(SimpleVariable variable)
    {
        var value = _querist.GetValueOfVariable(variable);

        View.Post(view =>
        {
            view.OnExport(value);
        });

        return Task.CompletedTask;
    }

    private async Task GetScriptValue(DiagnosticVariable variable)
    {
        var value = await _querist.GetScriptValueOfVariable(variable);

        View.Post(view =>
        {
            view.OnExport(value);
        });
    }

    private async Task GetAllValues()
    {
        var allValues = await _querist.GetExportTextForAllVariables();

        View.Post(view =>
        {
            view.OnExport(allValues);
        });
    }

    private Task UnpinVariablePath(VariablePath path)
    {
        // Returns the mutator's task directly and posts nothing, so the view gets no callback for
        // pin or unpin.
        return _mutator.UnpinVariable(path);
    }

    private Task PinVariablePath(VariablePath path)
    {
        return _mutator.PinVariable(path);
    }

    private Task SetUserTracingState(bool shouldLog)
    {
        // The mutator is set before the view is told. The view receives the requested flag, not a
        // value read back from the querist.
        _mutator.SetUserLogging(shouldLog);
        View.Post(view =>
        {
            view.OnTraceUserToggle(shouldLog);
        });
        return Task.CompletedTask;
    }

    private Task SetStepTracingState(bool shouldLog)
    {
        _mutator.SetStepLogging(shouldLog);
        View.Post(view =>
        {
            view.OnTraceStepToggle(shouldLog);
        });
        return Task.CompletedTask;
    }

    private Task SetHttpTracingState(bool shouldLog)
    {
        _mutator.SetHttpLogging(shouldLog);
        View.Post(view =>
        {
            view.OnTraceHttpToggle(shouldLog);
        });
        return Task.CompletedTask;
    }

    private Task ClearStoredLogs()
    {
        // Logs are cleared in the store first, then the view is told to drop its copy.
        _mutator.ClearLogs();
        View.Post(view =>
        {
            view.OnClearLogs();
        });
        return Task.CompletedTask;
    }

    private Task GetExportTextForLog(DiagnosticLog log)
    {
        var sb = new StringBuilder();

        // Each fixed field is a bracketed header line followed by its value on the next line. A
        // section with Header "BODY" and Content "x" adds the two lines "[BODY]" and "x".
        sb.AppendLine($"[TIME]{Environment.NewLine}{log.Time}");
        sb.AppendLine($"[SOURCE]{Environment.NewLine}{log.Source}");
        sb.AppendLine($"[RESULT]{Environment.NewLine}{log.Result}");

        foreach (var section in log.Sections)
        {
            sb.AppendLine($"[{section.Header}]");
            sb.AppendLine($"{section.Content}");
        }

        View.Post(view =>
        {
            view.OnExport(sb.ToString());
        });

        return Task.CompletedTask;
    }
}
