/*
 * Packed trinket row, keeping its column values in a packed list.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedTrinketRow : PackingContainer {
        public PackedList Columns { get; set; }
    }
}
