/*
 * Maps a workflow step to its StepType by its runtime class, testing the patterns in order; any
 * other class, and also null, falls through to UserStep.
 */
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime.State;

public static class StepTypeExtensions
{
    public static StepType ToStepType(this WorkflowStep step) => step switch
    {
        DecisionStep => StepType.DecisionStep,
        AssignmentStep => StepType.Assignment,
        CheckpointStep => StepType.Checkpoint,
        AssertionStep => StepType.Assertion,
        EventStep => StepType.Event,
        MachineStep => StepType.MachineStep,
        ScriptStep => StepType.Script,
        TableStep => StepType.Table,
        SplitStep => StepType.Split,
        _ => StepType.UserStep
    };
}
