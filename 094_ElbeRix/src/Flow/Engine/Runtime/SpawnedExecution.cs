/*
 * Holds a snapshot of one track spawned at a handover: its identities, trinkets, step trail,
 * candidate roles and pegged user. The internal constructor sets every value once, and nothing
 * changes them afterwards. ToDeliverable passes every stored value, plus a parallel execution
 * stack and public properties, into a DeliverableWorkflowExecution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class SpawnedExecution
    {
        internal SpawnedExecution(Guid handoverIdentity,
            Guid? previousHandoverIdentity,
            Guid executionIdentity,
            Guid processIdentity,
            Guid workflowVersion,
            Guid workflowIdentity,
            ITrinketSpace trinkets,
            IEnumerable<WorkflowStepInstance> trail,
            IEnumerable<string> roles,
            string peggedUser)
        {
            HandoverIdentity = handoverIdentity;
            PreviousHandoverIdentity = previousHandoverIdentity;
            ExecutionIdentity = executionIdentity;
            WorkflowVersion = workflowVersion;
            WorkflowIdentity = workflowIdentity;
            ProcessIdentity = processIdentity;
            Trinkets = trinkets;
            Trail = trail;
            PeggedUser = peggedUser;
            // Roles is copied into an array here, so later changes to the source sequence are not
            // seen. Trail is kept as the given enumerable and is enumerated again on each read.
            Roles = roles.ToArray();
        }

        public Guid HandoverIdentity { get; private set; }

        public Guid? PreviousHandoverIdentity { get; private set; }

		public Guid ProcessIdentity { get; private set; }

        public Guid ExecutionIdentity { get; private set; }

        public Guid WorkflowVersion { get; private set; }

        public Guid WorkflowIdentity { get; private set; }

        public ITrinketSpace Trinkets { get; private set; }

        public IEnumerable<WorkflowStepInstance> Trail { get; private set; }

        public string PeggedUser { get; private set; }

        public IEnumerable<string> Roles { get; private set; }

        /// <summary>
        /// Reads the last trail entry through AsHandover, so Trail must be non-empty and end in a
        /// handover. Last throws on an empty sequence.
        /// </summary>
        public HandoverStepInstance HandoverStepInstance
        {
            get { return Trail.Last().AsHandover(); }
        }

        public DeliverableWorkflowExecution ToDeliverable(ParallelExecutionStack stack, ITrinketSpace publicProperties)
        {
            return new DeliverableWorkflowExecution(HandoverIdentity, PreviousHandoverIdentity, ExecutionIdentity, ProcessIdentity, WorkflowVersion, WorkflowIdentity, Trinkets, Trail, PeggedUser, Roles, stack, publicProperties);
        }
    }
}
