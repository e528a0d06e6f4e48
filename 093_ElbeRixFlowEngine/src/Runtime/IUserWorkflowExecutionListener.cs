/*
 * Callbacks for a user workflow run: entering and leaving steps, backtracking over several step
 * instances, finishing with an optional result and next workflow, and spawning executions.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IUserWorkflowExecutionListener
    {
        void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace);
        void OnExitedStep(WorkflowStepInstance stepInstance);
        void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances);
        /// <summary>
        /// Only the finish and spawn callbacks return Task, so implementers can await work there;
        /// the step callbacks are synchronous.
        /// </summary>
        Task OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance handoverIdentity);
        Task OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted);
    }
}
