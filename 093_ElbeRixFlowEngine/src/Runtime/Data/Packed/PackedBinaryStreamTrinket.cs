/*
 * Packed form of a binary stream trinket, holding its treasure as a nested container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedBinaryStreamTrinket : PackingContainer
    {
        public PackingContainer Treasure { get; set; }
    }
}
