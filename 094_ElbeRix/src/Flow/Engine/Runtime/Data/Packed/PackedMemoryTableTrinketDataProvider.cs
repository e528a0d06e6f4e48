/*
 * Packed memory table: the packed row segment in Data and the field names as a packed string list,
 * read back by the provider's packed constructor.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedMemoryTableTrinketDataProvider : PackingContainer {
        public PackingContainer Data { get; set; }
        public PackedObject<List<string>> Fields { get; set; }
    }
}
