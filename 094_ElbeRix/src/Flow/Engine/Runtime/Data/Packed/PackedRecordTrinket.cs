/*
 * Packed record trinket, keeping its member trinkets in a packed dictionary.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedRecordTrinket : PackingContainer {
        public PackedDictionary Trinkets { get; set; }
    }
}
