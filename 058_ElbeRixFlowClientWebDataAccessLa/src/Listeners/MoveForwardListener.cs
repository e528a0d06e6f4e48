/*
 * A job listener that records, in order, every step instance the engine reports as exited. It also
 * keeps the id of the follow-up workflow when a job finishes with one. The entered, backtrack and
 * handover callbacks do nothing.
 */
using System;
using ElbeRix.Flow.Client.Runtime;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.Data;
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Listeners
{
    public class MoveForwardListener : IJobListener
    {
        private readonly List<WorkflowStepInstance> visitedSteps = new List<WorkflowStepInstance>();
        public string LinkedWorkflowIdentity { get; private set; }

        public IEnumerable<WorkflowStepInstance> VisitedSteps
        {
            get { return visitedSteps; }
        }

        public void OnEnteredStep(WorkflowStepInstance stepInstance)
        {
        }

        public void OnExitedStep(WorkflowStepInstance stepInstance)
        {
            // Backtracking removes nothing, so the list holds every exit seen, including steps
            // that were later undone.
            visitedSteps.Add(stepInstance);
        }

        public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances)
        {
        }

        public void OnFinished(RecordTrinket resultOrNull, Guid nextWorkflowOrEmpty)
        {
            // An empty guid means no follow-up workflow, and LinkedWorkflowIdentity then keeps its
            // previous value (null unless set before).
            if (nextWorkflowOrEmpty != Guid.Empty)
            {
                LinkedWorkflowIdentity = nextWorkflowOrEmpty.ToString();
            }
        }

        public void OnHandover()
        {
        }
    }
}
