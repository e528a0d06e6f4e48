/*
 * Packing container that wraps one packed dictionary of trinkets.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedTrinketDictionary : PackingContainer
    {
        public PackedDictionary Trinkets { get; set; }
    }
}
