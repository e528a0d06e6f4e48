/*
 * Callbacks a job raises when it enters or exits a step, backtracks over several steps at once,
 * hands over, or finishes with an optional result record and next workflow.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Util;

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
