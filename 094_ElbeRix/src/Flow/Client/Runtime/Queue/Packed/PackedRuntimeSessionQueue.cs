/*
 * Packed form of RuntimeSessionQueue, which stores all of its buckets as one packed list.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.Queue;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
    public class PackedRuntimeSessionQueue : PackingContainer
    {
        public PackedList Buckets { get; set; }
    }
}
