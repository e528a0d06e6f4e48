/*
 * Packing container over PackedRunningJob that adds packed execution info, for running jobs that
 * were picked up.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.JobState.Packed
{
    public class PackedPickedUpRunningJob : PackingContainer<PackedRunningJob>
    {
        public PackedObject<SharedExecutionInfo> ExecutionInfo { get; set; }
    }
}
