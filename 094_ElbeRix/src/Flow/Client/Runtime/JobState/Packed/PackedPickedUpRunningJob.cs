/*
 * Packed form of a picked-up job's extra data; its Parent holds the packed base RunningJob fields.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;

namespace ElbeRix.Flow.Client.Runtime.JobState.Packed
{
    public class PackedPickedUpRunningJob : PackingContainer<PackedRunningJob>
    {
        public PackedObject<SharedExecutionInfo> ExecutionInfo { get; set; }
    }
}
