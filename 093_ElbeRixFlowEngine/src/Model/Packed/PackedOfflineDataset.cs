/*
 * Packed offline dataset, pairing a name with a suitcase identifier string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedOfflineDataset : PackingContainer
    {
        public PackedString Name { get; set; }

        public PackedString SuitcaseIdentifier { get; set; }
    }
}
