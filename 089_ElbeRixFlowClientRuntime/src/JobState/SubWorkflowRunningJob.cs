/*
 * Represents a job started as a sub-workflow of another running job and keeps a link to that
 * parent. A new sub job copies its parent's suitcase version identifiers. A restored sub job takes
 * its parent from context.Peek<RunningJob>(), so it has to be created while the owning job is on
 * top of the context.
 */
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class SubWorkflowRunningJob : RunningJob, ICanBePacked, ITypeConvertable
    {
        public SubWorkflowRunningJob(
            Guid workflowIdentity,
            Guid workflowVersion,
            Guid executionIdentity,
            Guid? processIdentity,
            RunningJob parent,
            IWatcher changeWatcher,
            string title,
            string icon,
            bool preventGoBack,
            bool preventToPause
            ) : base(
                workflowIdentity, 
                workflowVersion, 
                executionIdentity, 
                processIdentity, 
                changeWatcher, 
                title, 
                icon, 
                parent.SuitcaseVersionIdentifiers,
                preventGoBack, preventToPause)
        {
            Parent = parent;
        }

        public RunningJob Parent { get; private set; }

        /// <summary>
        /// Walks up the parent chain and returns true if any ancestor, though not this job itself,
        /// has the given execution identity. For example, with root R, its sub job A and A's sub
        /// job B, B.IsRootedIn(R's id) fails on A's identity, recurses into A, and matches R.
        /// </summary>
        public bool IsRootedIn(Guid executionIdentity)
        {
            return Parent.ExecutionIdentity == executionIdentity || Parent is SubWorkflowRunningJob && (Parent as SubWorkflowRunningJob).IsRootedIn(executionIdentity);
        }

        /// <summary>
        /// Re-exposes the base Pack publicly for ICanBePacked. A sub job adds no fields of its own,
        /// so its packed form is a plain PackedRunningJob, which is what the constructor below
        /// reads.
        /// </summary>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            return base.Pack(packingContext);
        }

        public SubWorkflowRunningJob(PackedRunningJob packed, PackingContext context) : base(packed, context)
        {
            Parent = context.Peek<RunningJob>();
        }

        public SubWorkflowRunningJob(SubWorkflowRunningJobContainer container, PackingContext context) 
            : base(container.Parent, context)
        {
            Parent = context.Peek<RunningJob>();
        }
    }
}
