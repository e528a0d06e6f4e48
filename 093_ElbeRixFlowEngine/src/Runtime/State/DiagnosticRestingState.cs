/*
 * Keeps a paused point in a flow run with diagnostic details: the optional next step's name, type,
 * id and script, plus an optional failure holding an error message and step name. Being
 * continuable, it resumes by starting a Walk from the last step instance in its trail.
 */
using Client.Glossary;
using Engine.Scripting2;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Values;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using Value = Engine.Scripting2.Runtime.Value;

namespace ElbeRix.Flow.Engine.Runtime.State;

public class DiagnosticErrorInfo
{
    public DiagnosticErrorInfo(string errorMessage, string stepName)
    {
        ErrorMessage = errorMessage;
        StepName = stepName;
    }

    public string ErrorMessage { get; }
    public string StepName { get; }
}

public class DiagnosticRestingState : RestingState, IAmContinuable
{
    public IMaybe<string> NextStepName { get; }
    public IMaybe<StepType> NextStepType { get; }
    public IMaybe<DiagnosticErrorInfo> Failure { get; }
    public IMaybe<string> Script { get; }
    /// <summary>
    /// The only property that can change after construction, and only through ClearStepId.
    /// </summary>
    public IMaybe<StepId> NextStepId { get; private set; }

    internal DiagnosticRestingState(Guid identifier,
            IMaybe<DiagnosticErrorInfo> failure,
        ExecutionId executionIdentifier,
        IEnvironment<Value> values,
        WorkflowStepInstance[] trail,
        Storable<RestingState> previous,
        IMaybe<string> nextStepName,
        IMaybe<StepType> nextStepType,
        IMaybe<string> script,
        IMaybe<StepId> nextStepId
       )
        : base(identifier, executionIdentifier, values, trail, previous)
    {
        NextStepId = nextStepId;
        NextStepType = nextStepType;
        Failure = failure;
        NextStepName = nextStepName;
        Script = script;
    }

    /// <summary>
    /// Trail[^1] takes the last trail entry as the starting instance, so the trail must not be
    /// empty here.
    /// </summary>
    public Walk WalkToNextRestingState(IExecutionContext context, Storable<RestingState> currentState) => new(
        ExecutionIdentifier,
        this,
        true,
        Trail[^1],
        context,
        currentState);

    public void ClearStepId()
    {
        // Replaces the id with an empty maybe rather than null, so readers still get an IMaybe and
        // only need to check whether it holds a value.
        NextStepId = Actually.No<StepId>();
    }
}
