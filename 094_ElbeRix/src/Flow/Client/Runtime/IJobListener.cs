/*
 * Callbacks for following a job: entering and exiting steps, backtracking over several steps at
 * once, finishing with a result and a next workflow, and handover.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IJobListener
    {
        void OnEnteredStep(WorkflowStepInstance stepInstance);
        void OnExitedStep(WorkflowStepInstance stepInstance);
        void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances);
        void OnFinished(RecordTrinket resultOrNull, Guid nextWorkflowOrEmpty);
        void OnHandover();
    }
}
