/*
 * Packing container over PackedRunningJob that adds the packed execution seed of a seeded job.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.JobState.Packed
{
    public class PackedSeededRunningJob : PackingContainer<PackedRunningJob>
    {
        public PackedObject<SharedExecutionSeed> Seed { get; set; }
    }
}
