/*
 * Packed treasure-backed table: field names, a packed list of treasures, and cardinality and page
 * size stored as strings.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedTreasureTableTrinketDataProvider : PackingContainer {
        public PackedObject<List<String>> Fields { get; set; }
        public PackedList Treasures { get; set; }
        public PackedString Cardinality { get; set; }
        public PackedString PageSize { get; set; }
    }
}
