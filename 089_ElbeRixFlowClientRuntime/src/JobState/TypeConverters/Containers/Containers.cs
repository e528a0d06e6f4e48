/*
 * Unpacked views of running jobs that cannot be changed from outside once built. A
 * RunningJobContainer holds a workflow's identity and version, execution identity, title, icon,
 * process identity, suitcase version ids and two user-restriction flags, plus its sub-workflow
 * containers. Each SubWorkflowRunningJobContainer points back to its parent.
 */
using System.Collections.Generic;
using System;
using System.Data.Common;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers
{
    public class RunningJobContainer
    {
        /// <summary>
        /// The version comes before the identity here, the reverse of the property order, and both
        /// are Guid, so swapped arguments still compile.
        /// </summary>
        public RunningJobContainer(Guid workflowVersion,
                                   Guid workflowIdentity,
                                   Guid executionIdentity,
                                   string title,
                                   string icon,
                                   string processIdentity,
                                   IEnumerable<SubWorkflowRunningJobContainer> subWorkflowRunningJobsContainers,
                                   IEnumerable<Guid> suitcaseVersionIdentifiers,
                                   bool preventUserGoBack,
                                   bool preventUserToPause)
        {
            WorkflowVersion = workflowVersion;
            WorkflowIdentity = workflowIdentity;
            ExecutionIdentity = executionIdentity;
            Title = title;
            Icon = icon;
            ProcessIdentity = processIdentity;
            // Both sequences are stored as the references passed in, with no copy or null check,
            // so later changes to a caller's collection show through.
            SubWorkflowJobContainers = subWorkflowRunningJobsContainers;
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers;
            PreventUserGoBack = preventUserGoBack;
            PreventUserToPause = preventUserToPause;
        }

        /// <summary>
        /// Only the constructor assigns these, because the setters are private and the two flags
        /// below are get-only.
        /// </summary>
        public Guid WorkflowIdentity { get; private set; }
        public Guid WorkflowVersion { get; private set; }
        public string Title { get; private set; }
        public string Icon { get; private set; }
        public Guid ExecutionIdentity { get; private set; }
        public IEnumerable<SubWorkflowRunningJobContainer> SubWorkflowJobContainers { get; private set; }
        /// <summary>
        /// ProcessIdentity stays a string while the other identities are Guid.
        /// </summary>
        public string ProcessIdentity { get; private set; }
        public IEnumerable<Guid> SuitcaseVersionIdentifiers { get; private set; }
        public bool PreventUserGoBack { get; }
        public bool PreventUserToPause { get; }
    }

    public class SubWorkflowRunningJobContainer
    {
        /// <summary>
        /// Only the parent link is stored; the constructor does not add this child to the parent's
        /// SubWorkflowJobContainers.
        /// </summary>
        public SubWorkflowRunningJobContainer(RunningJobContainer parent)
        {
            Parent = parent;
        }

        public RunningJobContainer Parent { get; private set; }
    }
}
