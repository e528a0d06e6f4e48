/*
 * Packed record trinket, holding its member trinkets as a packed dictionary.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedRecordTrinket : PackingContainer
    {
        public PackedDictionary Trinkets { get; set; }
    }
}
