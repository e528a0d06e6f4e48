/*
 * A job run for a sub-workflow inside another running job, which it keeps as Parent. A new one
 * inherits its parent's suitcase version ids, and one being unpacked takes its parent from the
 * context.
 */
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class SubWorkflowRunningJob : RunningJob, ICanBePacked
    {
        public RunningJob Parent { get; private set; }

        /// <summary>
        /// Checks the parent chain, not this job's own id: with C under B under A, C.IsRootedIn(A's
        /// id) fails on B, then recurses into B, which matches A.
        /// </summary>
        public bool IsRootedIn(Guid executionIdentity)
        {
            return
                Parent.ExecutionIdentity == executionIdentity ||
                (Parent is SubWorkflowRunningJob &&
                ((SubWorkflowRunningJob)Parent).IsRootedIn(executionIdentity));
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return base.Pack(packingContext);
        }

        public SubWorkflowRunningJob(Guid workflowIdentity, Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, RunningJob parent, IJobEnvironment environment, string title, string icon)
            : base(workflowIdentity, workflowVersion, executionIdentity, processIdentity, environment, title, icon, parent.SuitcaseVersionIdentifiers)
        {
            Parent = parent;
        }

        public SubWorkflowRunningJob(PackedRunningJob packed, PackingContext context)
            : base(packed, context)
        {
            Parent = context.Peek<RunningJob>();
        }
    }
}
