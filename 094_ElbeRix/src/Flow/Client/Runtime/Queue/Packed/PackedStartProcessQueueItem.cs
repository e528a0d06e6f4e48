/*
 * Packed form of a StartProcessQueueItem, with both Guids and the last error stored as packed
 * strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
    public class PackedStartProcessQueueItem : PackingContainer
    {
        public PackedString ProcessIdentity { get; set; }
        public PackedString WorkflowVersion { get; set; }
        public PackedString LastError { get; set; }
    }
}
