/*
 * Holds one execution spawned by a handover: its handover, previous handover, execution, process
 * and workflow identities, its trinkets, its kept trail, its roles and an optional pegged user.
 * ToDeliverable copies all of these into a DeliverableWorkflowExecution, adding a parallel stack
 * and public properties.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class SpawnedExecution
    {
        /// <summary>
        /// Internal, so instances are only built inside this assembly, for example by
        /// SpawnedExecutionForwarder.CreateNewTrack.
        /// </summary>
        internal SpawnedExecution(System.Guid handoverIdentity, System.Guid? previousHandoverIdentity,
            System.Guid executionIdentity, System.Guid processIdentity, System.Guid workflowVersion, System.Guid workflowIdentity,
            ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail, IEnumerable<string> roles, string peggedUser)
        {
            HandoverIdentity = handoverIdentity;
            PreviousHandoverIdentity = previousHandoverIdentity;
            ExecutionIdentity = executionIdentity;
            WorkflowVersion = workflowVersion;
            WorkflowIdentity = workflowIdentity;
            ProcessIdentity = processIdentity;
            Trinkets = trinkets;
            // Stored as given: if the caller passes a deferred LINQ query, each enumeration of
            // Trail runs it again.
            Trail = trail;
            PeggedUser = peggedUser;
            // Copied to an array, so later changes to the passed sequence do not show in Roles.
            Roles = roles.ToArray();
        }

        public System.Guid HandoverIdentity { get; private set; }

        public System.Guid? PreviousHandoverIdentity { get; private set; }

        public System.Guid ProcessIdentity { get; private set; }

        public System.Guid ExecutionIdentity { get; private set; }

        public System.Guid WorkflowVersion { get; private set; }

        public System.Guid WorkflowIdentity { get; private set; }

        public ITrinketSpace Trinkets { get; private set; }

        public IEnumerable<WorkflowStepInstance> Trail { get; private set; }

        public string PeggedUser { get; private set; }

        public IEnumerable<string> Roles { get; private set; }

        public HandoverStepInstance HandoverStepInstance
        {
            get
            {
                // Reads the last trail entry as a handover, so the trail must end with the
                // handover step; Last() throws on an empty trail.
                return Trail.Last().AsHandover();
            }
        }

        public DeliverableWorkflowExecution ToDeliverable(ParallelExecutionStack stack, ITrinketSpace publicProperties)
        {
            return new DeliverableWorkflowExecution(HandoverIdentity, PreviousHandoverIdentity, ExecutionIdentity, ProcessIdentity,
                WorkflowVersion, WorkflowIdentity, Trinkets, Trail, PeggedUser, Roles, stack, publicProperties);
        }
    }
}
