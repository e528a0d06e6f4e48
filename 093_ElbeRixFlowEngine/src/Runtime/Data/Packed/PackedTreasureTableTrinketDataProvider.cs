/*
 * Packed treasure-backed table provider: field names, a list of treasures, and cardinality and
 * page size as packed strings.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedTreasureTableTrinketDataProvider : PackingContainer
    {
        public PackedObject<List<string>> Fields { get; set; }

        public PackedList Treasures { get; set; }

        public PackedString Cardinality { get; set; }

        public PackedString PageSize { get; set; }
    }
}
