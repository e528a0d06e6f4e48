/*
 * Packed form of the RunningJob fields: the Guids are held as PackedString values, ProcessIdentity
 * is null when the job has none, and sub jobs are packed as a list.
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
