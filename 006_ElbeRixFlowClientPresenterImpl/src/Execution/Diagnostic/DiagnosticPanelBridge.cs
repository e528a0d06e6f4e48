/*
 * Adapts a running Job to the diagnostic panel's query and mutation interfaces. Variable listings
 * come from the job's current state, with the end step's result listed first under a fixed name
 * once execution has reached an end step; DiagnosticVariableVisitor turns each value into a
 * DiagnosticVariable. Script text for one variable is found by walking its path from the root
 * variable through sequence indices and record keys. The application path is built recursively
 * from parent jobs, the component steps in the trail and the current or resting step name. Pins
 * are stored per application id, and the logging switches pass straight to the job's app logger.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Client.Core.Execution;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Impl.Extensions;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Logging;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class DiagnosticPanelBridge : IDiagnosticPanelQuerists, IDiagnosticPanelMutator
{
    private readonly Job _job;
    private readonly IDiagnosticPanelStrings _diagnosticPanelStrings;
    private readonly IPinnedPathCache _pinnedPathCache;
    private readonly IUIThreadRunner _uiThreadRunner;
    private readonly PresenterActionFactory _presenterActionFactory;

    public DiagnosticPanelBridge(Job job, IDiagnosticPanelStrings diagnosticPanelStrings, IPinnedPathCache pinnedPathCache, IUIThreadRunner uiThreadRunner, PresenterActionFactory presenterActionFactory)
    {
        _job = job;
        _diagnosticPanelStrings = diagnosticPanelStrings;
        _pinnedPathCache = pinnedPathCache;
        _uiThreadRunner = uiThreadRunner;
        _presenterActionFactory = presenterActionFactory;
    }

    /// <summary>
    /// Joins the segments of the application path built by GetPathFromJob.
    /// </summary>
    private const string PathSeparator = " / ";
    /// <summary>
    /// Name under which the end step's result is listed; GetScriptValueOfVariable checks for it so
    /// it reads that result rather than the state.
    /// </summary>
    private const string ReturnVariable = "Output ⭕";

    /// <summary>
    /// Succeeds only when the trail is not empty and the last step instance is an EndStepInstance.
    /// </summary>
    private bool TryGetEndStepInstance([NotNullWhen(true)] out EndStepInstance? endInstance)
    {
        if (_job.CurrentExecutionState.Trail.Count > 0
            && _job.CurrentExecutionState.LastStepInstance is EndStepInstance instance)
        {
            endInstance = instance;
            return true;
        }

        endInstance = null;
        return false;
    }

    /// <summary>
    /// A name whose lookup gives no value is shown as a script null rather than skipped, and state
    /// variables come in the order KnownNames returns them.
    /// </summary>
    public async IAsyncEnumerable<DiagnosticVariable> GetVariables()
    {
        if (TryGetEndStepInstance(out var endInstance) && endInstance.Result != null)
        {
            yield return await endInstance.Result.Accept(new DiagnosticVariableVisitor(GetRootContextForVariable(ReturnVariable)));
        }

        var current = _job.GetCurrentState();
        await foreach (var variable in current.KnownNames().ToAsyncEnumerable().SelectAwaitWithoutCancellation(name =>
            (current.Get(name).TryGetValue(out var value) ? value : ValueFactory.Instance.Null())
                .Accept(new DiagnosticVariableVisitor(GetRootContextForVariable(name)))))
        {
            yield return variable;
        }
    }

    /// <summary>
    /// Each call builds a new presenter whose evaluator bridge works on this same job.
    /// </summary>
    public IFlowScriptEvaluatorPresenter GetPresenter()
    {
        return new FlowScriptEvaluatorPresenter(new FlowScriptEvaluatorBridge(_job), _uiThreadRunner, _presenterActionFactory);
    }

    /// <summary>
    /// Builds one "let name = text;" line per environment value, awaiting each value's text in
    /// turn; with no values the result is an empty string.
    /// </summary>
    public async ValueTask<string> GetExportTextForAllVariables()
    {
        var variables = _job.GetCurrentState().GetValuesFromEnvironment();
        if (variables.Count < 1)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();

        foreach (var (name, value) in variables)
        {
            sb.AppendLine($"let {name} = {await value.ForceAsText()};");
        }

        return sb.ToString();
    }

    public string GetNameOfVariable(DiagnosticVariable variable) => variable.Name;

    public async ValueTask<string> GetScriptValueOfVariable(DiagnosticVariable variable)
    {
        // The return variable has no entry in the state, so it is answered from the end step, with
        // an empty string for a null result; away from an end step the lookup falls through to the
        // state.
        if (variable.Name == ReturnVariable && TryGetEndStepInstance(out var endInstance))
        {
            return endInstance.Result != null ? await endInstance.Result.ForceAsText() : string.Empty;
        }

        var nameParts = variable.VariablePath.Parts().ToList();
        var rootVar = _job.GetCurrentState().Get(nameParts[0]);
        if (!rootVar.TryGetValue(out var value))
        {
            // A root name missing from the state gives the literal text "UNKNOWN".
            return "UNKNOWN";
        }

        // Each later path part indexes a sequence by the number parsed from it, or looks it up as
        // a key in a record; a value of any other kind is left as it is and the part is ignored.
        for (var i = 1; i < nameParts.Count; i++)
        {
            if (value.IsSequence(out var seq)) value = await seq.Skip(IndexFromPathName(nameParts[i])).FirstAsync();
            else if (value.IsRecord(out var record)) value = record[nameParts[i]];
        }

        return await value.ForceAsText();
    }

    public string GetValueOfVariable(SimpleVariable variable) => variable.Value;

    /// <summary>
    /// Drops the first and last character and parses the rest, so "[3]" gives 3; a part shorter
    /// than two characters or with a non-numeric inside throws.
    /// </summary>
    private static int IndexFromPathName(string name) => int.Parse(name.AsSpan()[1..^1]);

    private static ValueToVariableContext GetRootContextForVariable(string name) => new(name, null);

    public string GetApplicationPath() => GetPathFromJob(_job).ToString();

    public List<DiagnosticLog> Logs() => _job.AppLogger.GetLogs().Select(Parse).ToList();

    /// <summary>
    /// HTTP, STEP and USER logs go to their own parsers; any other type becomes an error step entry
    /// with the message (or "UNKNOWN ERROR" if blank), step "UNKNOWN" and no details.
    /// </summary>
    private static DiagnosticLog Parse(Log log) => log.Type switch
    {
        LogType.HTTP => DiagnosticHttpLogParser.Parse(log),
        LogType.STEP => DiagnosticStepLogParser.Parse(log),
        LogType.USER => DiagnosticScriptLogParser.Parse(log),
        _ => new DiagnosticLog(log.Time, DiagnosticLogType.Step, string.IsNullOrWhiteSpace(log.Message) ? "UNKNOWN ERROR" : log.Message, "UNKNOWN", DiagnosticResult.Error, [])
    };

    private StringBuilder GetPathFromJob(Job job, bool includeStepName = true)
    {
        // The parent's path comes first; it carries its own step name only when this job is not a
        // diagnostic queued execution.
        var result = job.ParentJob.Select(j => GetPathFromJob(j, !job.IsDiagnosticQueuedExecution));
        result.IfSome(x => x.Append(PathSeparator));

        var path = result.Otherwise(new StringBuilder());
        path.Append(job.AppName);
        // Only component, component exit and entry point steps matter for the path.
        var reversed = job.Trail.Where(x => x.IsComponent() || x.IsComponentExit() || x.IsEntryPoint()).ToList();

        var pathList = new List<string>();
        var exitCapacity = 0;
        var entryPoint = "";

        // Walks the kept steps against trail order: an exit raises exitCapacity, and a later
        // component uses one up instead of adding a segment; otherwise the component adds the last
        // entry point name seen, which is empty if none was. For example, entry "A", exit,
        // component, component adds "A" once.
        foreach (var step in reversed.AsEnumerable().Reverse())
        {
            if (step.IsComponent())
            {
                if (exitCapacity == 0)
                {
                    pathList.Add(entryPoint);
                }
                else
                {
                    exitCapacity--;
                }
            }
            else if (step.IsComponentExit())
            {
                exitCapacity++;
            }
            else
            {
                entryPoint = (step as EntryPointInstance)?.CurrentStep.Workflow.WorkflowName ?? string.Empty;
            }
        }

        if (pathList.Count != 0)
        {
            path.Append(PathSeparator);
        }

        // Puts the segments back into the trail's order before joining.
        pathList.Reverse();
        path.AppendJoin(PathSeparator, pathList);

        // Parent jobs can be asked to leave out the step name, so only the innermost job's step
        // ends the path.
        if (!includeStepName) return path;

        path.Append(PathSeparator);
        // A resting state names its next step, else the failed step, else the localized end text;
        // otherwise the last trail step's designer label is used, or an empty string.
        if (job.CurrentExecutionState is DiagnosticRestingState restingState)
        {
            var stepName = GetStepNameFromRestingState(restingState, _diagnosticPanelStrings);
            path.Append(stepName);
        }
        else
        {
            var name = job.Trail.LastOrNone().Select(x => x.Step?.DesignerLabel ?? "").Otherwise("");
            path.Append(name);
        }

        return path;
    }

    private static string GetStepNameFromRestingState(DiagnosticRestingState restingState, IDiagnosticPanelStrings diagnosticPanelStrings)
    {
        if (restingState.NextStepName.TryGetValue(out var name))
        {
            return name;
        }

        if (restingState.Failure.TryGetValue(out var error))
        {
            return error.StepName;
        }

        return diagnosticPanelStrings.EndStepText;
    }

    /// <summary>
    /// Pins are keyed by the parent job's application id when there is a parent, so a child job
    /// shares the parent's pins.
    /// </summary>
    private AppId GetStartingAppId() => _job.ParentJob.Select(x => x.ApplicationId).Otherwise(_job.ApplicationId);

    public Task PinVariable(VariablePath path) => _pinnedPathCache.PinPath(GetStartingAppId(), ToPinPath(path));

    public Task UnpinVariable(VariablePath path) => _pinnedPathCache.UnpinPath(GetStartingAppId(), ToPinPath(path));

    public void SetUserLogging(bool shouldLog)
    {
        if (shouldLog)
        {
            _job.AppLogger.EnableUserLogging();
        }
        else
        {
            _job.AppLogger.DisableUserLogging();
        }
    }

    public void SetHttpLogging(bool shouldLog)
    {
        if (shouldLog)
        {
            _job.AppLogger.EnableHttpLogging();
        }
        else
        {
            _job.AppLogger.DisableHttpLogging();
        }
    }

    public void SetStepLogging(bool shouldLog)
    {
        if (shouldLog)
        {
            _job.AppLogger.EnableStepLogging();
        }
        else
        {
            _job.AppLogger.DisableStepLogging();
        }
    }

    public void ClearLogs() => _job.AppLogger.ClearLogs();

    /// <summary>
    /// Gives an empty sequence when the cache holds nothing for the application.
    /// </summary>
    public IEnumerable<VariablePath> GetPinnedVariables() =>
        _pinnedPathCache.GetPinnedPaths(GetStartingAppId()).Select(x => x.Select(ToVariablePath)).Otherwise(Array.Empty<VariablePath>());

    public bool IsLoggingHttp()
    {
        return _job.AppLogger.IsLoggingHttp;
    }

    public bool IsLoggingUser()
    {
        return _job.AppLogger.IsLoggingUserMessage;
    }

    public bool IsLoggingStep()
    {
        return _job.AppLogger.IsLoggingSteps;
    }

    /// <summary>
    /// Converts the parent chain recursively, so the root path ends up with a null parent.
    /// </summary>
    private static VariablePath ToVariablePath(PinPath pinPath)
    {
        VariablePath? parent = null;

        if (pinPath.Parent != null)
        {
            parent = ToVariablePath(pinPath.Parent);
        }

        return new VariablePath(pinPath.Name, parent);
    }

    /// <summary>
    /// Mirror of ToVariablePath; note that PinPath takes the parent before the name.
    /// </summary>
    private static PinPath ToPinPath(VariablePath path)
    {
        PinPath? parent = null;

        if (path.Parent != null)
        {
            parent = ToPinPath(path.Parent);
        }

        return new PinPath(parent, path.Name);
    }
}
