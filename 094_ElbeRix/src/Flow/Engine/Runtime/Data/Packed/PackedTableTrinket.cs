/*
 * Packed table trinket, wrapping the packed form of its data provider.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedTableTrinket : PackingContainer {
        public PackingContainer DataProvider { get; set; }
    }
}
