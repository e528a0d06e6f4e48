/*
 * Holds the state of one executing workflow job and the tree of sub-workflow jobs it has started,
 * and converts that state to and from two stored forms. One constructor builds a fresh job. Pack
 * and the PackedRunningJob constructor round-trip through the packing framework. The
 * RunningJobContainer constructor rebuilds a job from data read by the JSON type converters. In
 * both rebuild paths the sub-workflow jobs are created after this job's own fields are set, and
 * the sub-workflow job constructors find their parent through the packing context.
 */
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public abstract class RunningJob
    {
        /// <summary>
        /// The identifiers are copied into an array, so later changes to the caller's sequence do
        /// not reach this job; a null sequence makes ToArray throw. The sub-workflow list starts
        /// empty and is bound to changeWatcher.
        /// </summary>
        protected RunningJob(
            Guid workflowIdentity,
            Guid workflowVersion,
            Guid executionIdentity,
            Guid? processIdentity,
            IWatcher changeWatcher,
            string title,
            string icon,
            IEnumerable<Guid> suitcaseVersionIdentifiers,
            bool preventUserGoBack,
            bool preventUserToPause
            )
        {
            WorkflowIdentity = workflowIdentity;
            WorkflowVersion = workflowVersion;
            ExecutionIdentity = executionIdentity;
            ProcessIdentity = processIdentity;
            Title = title;
            Icon = icon;
            PreventUserGoBack = preventUserGoBack;
            PreventUserToPause = preventUserToPause;
            SubWorkflowJobs = new WatchableList<SubWorkflowRunningJob>(changeWatcher);
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers.ToArray();
        }

        public string Title { get; private set; }
        public string Icon { get; private set; }

        /// <summary>
        /// Typically the application the user is in, should be prevented from going back
        /// </summary>
        public bool PreventUserGoBack { get; }
        /// <summary>
        /// Typically the application the user is in, should be prevented from pausing the flow execution
        /// </summary>
        public bool PreventUserToPause { get; }

        public Guid WorkflowIdentity { get; private set; }
        public Guid WorkflowVersion { get; private set; }

        public Guid ExecutionIdentity { get; private set; }
        public Guid? ProcessIdentity { get; private set; }

        public IEnumerable<Guid> SuitcaseVersionIdentifiers { get; private set; }

        public IList<SubWorkflowRunningJob> SubWorkflowJobs { get; private set; }

        /// <summary>
        /// This enumeration is the jobs as if they were stacked.
        /// The first one is this job, followed by the stacks of its sub workflow jobs.
        /// </summary>
        public IEnumerable<RunningJob> JobStack => new[] { this }.Concat(SubWorkflowJobs.SelectMany(j => j.JobStack));

        /// <summary>
        /// Null for a plain running job; SeededRunningJob overrides it with a key derived from its
        /// seed.
        /// </summary>
        public virtual string ReceivedKey => null;

        /// <summary>
        /// Packs only the fields shared by all running jobs. SeededRunningJob wraps this result
        /// under its own packed form with WithParent, and SubWorkflowRunningJob exposes it
        /// unchanged.
        /// </summary>
        protected PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedRunningJob
            {
                WorkflowVersion = WorkflowVersion, 
                WorkflowIdentity = WorkflowIdentity, 
                ExecutionIdentity = ExecutionIdentity, 
                Title = Title, 
                Icon = Icon
            };
            // The process identity is set only when present, so a job without a process leaves the
            // packed field unset, and the unpacking constructor reads that back as null.
            if (ProcessIdentity != null)
                packed.ProcessIdentity = ProcessIdentity.Value;
            // Each sub-workflow job is packed through its own Pack, so a whole tree of nested sub
            // jobs is packed recursively.
            packed.SubWorkflowJobs = Packer.PackMany(SubWorkflowJobs.Cast<ICanBePacked>(), packingContext);
            packed.SuitcaseVersionIdentifiers = SuitcaseVersionIdentifiers.ToList();
            return packed;
        }

        /// <summary>
        /// Rebuilds a job from its packed form. This instance is passed to UnpackMany, and the
        /// packed SubWorkflowRunningJob constructor sets Parent from
        /// context.Peek&lt;RunningJob&gt;(). The new list is bound to the IJobEnvironment that the
        /// context provides.
        /// </summary>
        public RunningJob(PackedRunningJob packed, PackingContext packingContext)
        {
            WorkflowIdentity = packed.WorkflowIdentity;
            WorkflowVersion = packed.WorkflowVersion;
            Title = packed.Title;
            Icon = packed.Icon;
            ExecutionIdentity = packed.ExecutionIdentity;
            SubWorkflowJobs = Unpacker.UnpackMany<SubWorkflowRunningJob, RunningJob>(packed.SubWorkflowJobs, packingContext, this)
                .ToWatchableList(packingContext.Peek<IJobEnvironment>());
            ProcessIdentity = packed.ProcessIdentity == null ? null : Guid.Parse(packed.ProcessIdentity);

            // When the packed form carries no identifier list, the empty-array fallback keeps the
            // property non-null; new SubWorkflowRunningJob instances copy it from their parent.
            packed.SuitcaseVersionIdentifiers.IfExists(l => SuitcaseVersionIdentifiers = l.ToArray());
            if (SuitcaseVersionIdentifiers == null)
            {
                SuitcaseVersionIdentifiers = Array.Empty<Guid>();
            }
        }

        protected RunningJob(TypeConverters.Containers.RunningJobContainer container, PackingContext context)
        {
            WorkflowIdentity = container.WorkflowIdentity;
            WorkflowVersion = container.WorkflowVersion;
            Title = container.Title;
            Icon = container.Icon;
            ExecutionIdentity = container.ExecutionIdentity;
            PreventUserToPause = container.PreventUserToPause;
            PreventUserGoBack = container.PreventUserGoBack;
            // Sub-workflow jobs are built inside a scope holding this job because their container
            // constructor sets Parent from context.Peek<RunningJob>(). Built outside it, they
            // would take whatever job the context held instead.
            context.WithScope(this, () =>
            {
                SubWorkflowJobs = container.SubWorkflowJobContainers.Select(c => new SubWorkflowRunningJob(c, context))
                    .ToWatchableList(context.Peek<IJobEnvironment>());
            });
            // The process identity is carried as text: null stays null, and any other value must
            // parse as a Guid or Guid.Parse throws.
            ProcessIdentity = container.ProcessIdentity == null ? null : Guid.Parse(container.ProcessIdentity);
            SuitcaseVersionIdentifiers = container.SuitcaseVersionIdentifiers;
        }
    }
}
