/*
 * Packed form of the saved job state: a packed list of running jobs plus a packed list of consumed
 * strings.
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
