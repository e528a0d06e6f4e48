/*
 * Packed fields of one running job: workflow, execution and process identities, workflow version,
 * title and icon as packed strings, plus a packed list of sub-workflow jobs and a packed list of
 * suitcase version ids.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.JobState.Packed
{
    public class PackedRunningJob : PackingContainer
    {
        public PackedString WorkflowIdentity { get; set; }
        public PackedString WorkflowVersion { get; set; }
        public PackedString ExecutionIdentity { get; set; }
        public PackedString ProcessIdentity { get; set; }
        public PackedString Title { get; set; }
        public PackedString Icon { get; set; }
        public PackedList SubWorkflowJobs { get; set; }
        public PackedObject<List<Guid>> SuitcaseVersionIdentifiers { get; set; }
    }
}
