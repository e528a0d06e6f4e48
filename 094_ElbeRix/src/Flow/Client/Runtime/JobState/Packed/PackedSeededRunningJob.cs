/*
 * Packed form of a seeded job's seed, with the packed base RunningJob fields held in Parent.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;

namespace ElbeRix.Flow.Client.Runtime.JobState.Packed
{
    public class PackedSeededRunningJob : PackingContainer<PackedRunningJob>
    {
        public PackedObject<SharedExecutionSeed> Seed { get; set; }
    }
}
