using ElbeRix.Flow.Engine.Runtime.State;

namespace ElbeRix.Flow.Engine.Runtime;

/// <summary>
/// What walking one step gave: a resting state arrived at, a failure, or a plain success.
/// </summary>
public interface IStepWalkOutput
{
}

public sealed record ArrivedStepWalkOutput(RestingState ArrivalState) : IStepWalkOutput;

public sealed record FailedStepWalkOutput(WorkflowFailure Failure) : IStepWalkOutput;

public sealed record SuccessfulStepWalkOutput : IStepWalkOutput;
