/*
 * Packed form of the saved job state: the running jobs as a packed list, plus a packed list of
 * strings named Consumed.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.JobState.Packed
{
    public class PackedJobStateContainer : PackingContainer
    {
        public PackedList RunningJobs { get; set; }
        public PackedObject<List<string>> Consumed { get; set; }
    }
}
