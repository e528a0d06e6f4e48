/*
 * Base state for a job in progress: its workflow and execution ids, title, icon, suitcase version
 * ids and a watchable list of sub-workflow jobs, which may nest further. JobStack flattens that
 * tree, and ReceivedKey is null unless a subclass overrides it. Pack builds the PackedRunningJob
 * that subclasses either return directly or wrap as the Parent of their own container. The second
 * public constructor rebuilds the state from one, with the context supplying the job environment
 * and the parent for sub jobs.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Framework.Watchable;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public abstract class RunningJob
    {
        /// <summary>
        /// Cached delegate so that JobStack recurses into each sub job's own stack.
        /// </summary>
        private static Func<SubWorkflowRunningJob, IEnumerable<RunningJob>> recurseJobStack = (j => j.JobStack);

        public string Title { get; private set; }
        public string Icon { get; private set; }

        public Guid WorkflowIdentity { get; private set; }
        public Guid WorkflowVersion { get; private set; }
        public Guid ExecutionIdentity { get; private set; }
        public Guid? ProcessIdentity { get; private set; }
        public IEnumerable<Guid> SuitcaseVersionIdentifiers { get; private set; }

        public IList<SubWorkflowRunningJob> SubWorkflowJobs { get; private set; }

        public IEnumerable<RunningJob> JobStack
        {
            // Pre-order and lazy: for root A with sub jobs B (which has C) and D, the sequence is
            // A, B, C, D.
            get { return Enumerable.Repeat<RunningJob>(this, 1).Concat(SubWorkflowJobs.SelectMany(recurseJobStack)); }
        }

        public virtual string ReceivedKey
        {
            get
            {
                return null;
            }
        }

        internal RunningJob(Guid workflowIdentity, Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IJobEnvironment environment, string title, string icon, IEnumerable<Guid> suitcaseVersionIdentifiers)
        {
            this.WorkflowIdentity = workflowIdentity;
            this.WorkflowVersion = workflowVersion;
            this.ExecutionIdentity = executionIdentity;
            this.ProcessIdentity = processIdentity;

            this.Title = title;
            this.Icon = icon;

            // The sub job list is bound to the environment given here; the unpacking constructor
            // uses the IJobEnvironment from the context instead.
            this.SubWorkflowJobs = new WatchableList<SubWorkflowRunningJob>(environment);

            // Copied to an array so that later changes to the caller's sequence do not reach this
            // job.
            this.SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers.ToArray();
        }

        protected PackingContainer Pack(PackingContext packingContext)
        {
            PackedRunningJob packed = new PackedRunningJob
            {
                WorkflowVersion = WorkflowVersion,
                WorkflowIdentity = WorkflowIdentity,
                ExecutionIdentity = ExecutionIdentity,
                Title = Title,
                Icon = Icon,

                ProcessIdentity = ProcessIdentity.HasValue ? (PackedString)ProcessIdentity.Value : null,

                SubWorkflowJobs = Packer.PackMany(SubWorkflowJobs.Cast<ICanBePacked>(), packingContext),
                SuitcaseVersionIdentifiers = SuitcaseVersionIdentifiers.ToList(),
            };

            return packed;
        }

        public RunningJob(PackedRunningJob packed, PackingContext packingContext)
        {
            WorkflowIdentity = packed.WorkflowIdentity;
            WorkflowVersion = packed.WorkflowVersion;

            Title = packed.Title;
            Icon = packed.Icon;

            ExecutionIdentity = packed.ExecutionIdentity;
            // this is passed as the parent while the sub jobs are built; at that point
            // ExecutionIdentity is already set, but ProcessIdentity and SuitcaseVersionIdentifiers
            // are not yet.
            SubWorkflowJobs = Unpacker.UnpackMany<SubWorkflowRunningJob, RunningJob>(packed.SubWorkflowJobs, packingContext, this).ToWatchableList(packingContext.Peek<IJobEnvironment>());
            ProcessIdentity = packed.ProcessIdentity == null ? (Guid?)null : ParseAssistant.ParseGuid(packed.ProcessIdentity);

            packed.SuitcaseVersionIdentifiers.IfExists(
                 l => SuitcaseVersionIdentifiers = l.ToArray());

            // Covers packed state with no suitcase list, so the property is never null after
            // unpacking.
            if (SuitcaseVersionIdentifiers == null)
                SuitcaseVersionIdentifiers = new Guid[] { };
        }
    }
}
