/*
 * Turns engine failures, resting states and workflow steps into short fixed lowercase labels for
 * telemetry, using type patterns checked from top to bottom; any type that is not listed gets an
 * "unknown" label instead of an error.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;

namespace ElbeRix.Flow.Engine.Logging;

public static class EngineTelemetryMapper
{
    /// <summary>
    /// A null failure matches none of the type patterns and so yields "unknown_failure".
    /// </summary>
    public static string MapWorkflowFailure(WorkflowFailure failure) =>
        failure switch
        {
            WorkflowConnectorFailure => "connector_failure",
            WorkflowDesignFailure => "design_failure",
            WorkflowAssertionFailure => "assertion_failure",
            _ => "unknown_failure"
        };

    /// <summary>
    /// The labels "start", "user" and "end" are the same strings that MapWorkflowStep uses for
    /// entry, user and end steps.
    /// </summary>
    public static string MapRestingStateType(RestingState state) =>
        state switch
        {
            InitialRestingState => "start",
            UserStepRestingState => "user",
            EndOfWorkflowRestingState => "end",
            _ => "unknown"
        };

    /// <summary>
    /// Arms are tried in order, so a step that matches more than one listed type gets the first
    /// label.
    /// </summary>
    public static string MapWorkflowStep(WorkflowStep step) =>
        step switch
        {
            WorkflowEntryPoint => "start",
            EndStep => "end",
            UserStep => "user",
            DecisionStep => "decision",
            SplitStep => "split",
            ScriptStep => "script",
            AssignmentStep => "assignment",
            MachineStep => "machine",
            ComponentStep => "component",
            HandoverStep => "handover",
            CheckpointStep => "checkpoint",
            TableStep => "table",
            AssertionStep => "assertion",
            PinnedStep => "pinned",
            EventStep => "event",
            _ => "unknown"
        };
}
