/*
 * Callbacks a user workflow execution reports to as it runs. They cover entering a step with its
 * trinkets, leaving a step, and backtracking over several step instances. They also cover
 * finishing, with an optional result and optional next workflow, and spawning a deliverable
 * execution, flagged if it already started.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Ein Listener für Statusentwicklungen im UserWorkflowExecution
    /// </summary>
    public interface IUserWorkflowExecutionListener
    {
        void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace);
        void OnExitedStep(WorkflowStepInstance stepInstance);
        void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances);
        void OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance handoverIdentity);
        void OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted);
    }
}
