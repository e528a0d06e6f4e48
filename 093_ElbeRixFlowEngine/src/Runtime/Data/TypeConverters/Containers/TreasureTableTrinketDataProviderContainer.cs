/*
 * Carries the four values read back for a treasure-backed table provider (its treasures,
 * cardinality, page size and field names), so the type converter can hand them to the provider's
 * constructor as one object.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters.Containers
{
    public class TreasureTableTrinketDataProviderContainer
    {
        public TreasureTableTrinketDataProviderContainer(IEnumerable<Treasure> tresures, int cardinality, int pageSize, string[] fields)
        {
            Tresures = tresures;
            Cardinality = cardinality;
            PageSize = pageSize;
            Fields = fields;
        }

        public IEnumerable<string> Fields { get; internal set; }
        public int PageSize { get; internal set; }
        public int Cardinality { get; internal set; }
        public IEnumerable<Treasure> Tresures { get; internal set; }
    }
}
