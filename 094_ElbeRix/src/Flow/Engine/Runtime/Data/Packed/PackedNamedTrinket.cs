/*
 * Packed named trinket: its name as a packed string beside the packed trinket.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedNamedTrinket : PackingContainer {
        public PackingContainer Trinket { get; set; }
        public PackedString Name { get; set; }
    }
}
