/*
 * Packed form of a finish-handover queue item, keeping handover, process identity and finished
 * value as strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
    public class PackedFinishHandoverQueueItem : PackingContainer
    {
        public PackedString HandoverIdentity { get; set; }
        public PackedString ProcessIdentity { get; set; }
        public PackedString Finished { get; set; }
    }
}
