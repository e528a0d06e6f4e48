/*
 * Packed in-memory table data provider: a nested data container plus a packed list of field names.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedMemoryTableTrinketDataProvider : PackingContainer
    {
        public PackingContainer Data { get; set; }
        public PackedObject<List<string>> Fields { get; set; }
    }
}
