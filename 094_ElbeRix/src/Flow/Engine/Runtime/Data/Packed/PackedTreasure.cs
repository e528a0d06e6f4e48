/*
 * Packed treasure, stored only as its identity string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedTreasure : PackingContainer {
        public PackedString Identity { get; set; }
    }
}
