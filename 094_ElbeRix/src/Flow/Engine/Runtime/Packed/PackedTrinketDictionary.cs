/*
 * The serializable form of a trinket dictionary, holding its entries as one packed dictionary.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedTrinketDictionary : PackingContainer
    {
        public PackedDictionary Trinkets { get; set; }
    }
}
