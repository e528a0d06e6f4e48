/*
 * Turns a diagnostic resting state into a single event, computed once in the constructor, and
 * answers step-back questions by delegating to the job. The event and step instance identifier
 * never change after construction, while the step-back answers are read from the job on each call.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Engine.Runtime.State;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution;

internal class DiagnosticStateBridge : Bridge, IDiagnosticStateQuerist
{
    private readonly StepInstanceId _stepInstanceId;
    private readonly global::Client.Core.Execution.Job _job;
    private readonly DiagnosticEvent _event;

    public DiagnosticStateBridge(DiagnosticRestingState restingState, StepInstanceId stepInstanceId,
        global::Client.Core.Execution.Job job,
        IExceptionCatcher exceptionCatcher) : base(exceptionCatcher)
    {
        _stepInstanceId = stepInstanceId;
        _job = job;
        _event = CreateEventInfo(restingState);
    }
    
    public DiagnosticEvent Event() =>
        _event;
    
    public StepInstanceId StepInstanceIdentifier() =>
        _stepInstanceId;
    
    public bool CanGoBackWithConsequences() =>
        _job.CanMoveBackOneStepWithConsequence();

    public IReadOnlyList<string> GetIrreversibleStepsOnBack() =>
        _job.GetIrreversibleStepOnOneStepBack();

    /// <summary>
    /// Unlisted step types fall back to the Load breakpoint type.
    /// </summary>
    private static BreakPointType ToBreakType(StepType stepType)
    {
        return stepType switch
        {
            StepType.ApplyType => BreakPointType.ApplyType,
            StepType.Load => BreakPointType.Load,
            StepType.Save => BreakPointType.Save,
            StepType.Pin => BreakPointType.Pin,
            
            StepType.Map => BreakPointType.Map,
            StepType.Reduce => BreakPointType.Reduce,
            StepType.Present => BreakPointType.Present,
            
            StepType.EndBlock => BreakPointType.EndBlock,
            StepType.StartBlock => BreakPointType.StartBlock,
            StepType.Script => BreakPointType.Script,
            _ => BreakPointType.Load
        };
    }

    private static DiagnosticEvent CreateEventInfo(DiagnosticRestingState state)
    {
        // A failure takes priority over any next-step information, so a failed state always yields
        // an error event.
        if (state.Failure.TryGetValue(out DiagnosticErrorInfo info))
            return DiagnosticEvent.Error(info.ErrorMessage, info.StepName);

        // A breakpoint needs both a next step type and a name; for example, no failure, next type
        // Map, a name and no script gives a Map breakpoint with that name, while a present script
        // gives a script breakpoint instead.
        if (state.NextStepType.TryGetValue(out StepType stepType) &&
            state.NextStepName.TryGetValue(out string name))
        {
            return state.Script.TryGetValue(out string script)
                ? DiagnosticEvent.ScriptBreakPoint(name, script)
                : DiagnosticEvent.BreakPoint(name, ToBreakType(stepType));
        }

        return DiagnosticEvent.End();
    }
}
