/*
 * Packed lane: identity and mode as strings, plus a packed list of its offline datasets.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedLane : PackingContainer
    {
        public PackedString Identity { get; set; }

        public PackedString Mode { get; set; }

        public PackedList OfflineDatasets { get; set; }
    }
}
