/*
 * Packed simple value stored as one string; a numeric NaN is stored empty.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedSimpleTrinket : PackingContainer {
        public PackedString Value { get; set; }
    }
}
