/*
 * Decides whether a table trinket qualifies for an in-memory cache and, if so, copies its rows
 * into a memory-backed table.
 */
using System;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    internal static class TrinketMemorizer
    {
        private const int MAX_CACHE_CARDINALITY = 10000;

        /// <summary>
        /// Type checks run first so AsTable is safe, and cardinality is only asked of
        /// treasure-backed providers; a cardinality of 10000 qualifies, 10001 does not.
        /// </summary>
        public static bool ShouldMemorize(Trinket trinket)
        {
            return trinket is TableTrinket
                && trinket.AsTable().Provider is TreasureTableTrinketDataProvider
                && trinket.AsTable().Provider.GetCardinality() <= MAX_CACHE_CARDINALITY;
        }

        public static Trinket Memorize(Trinket trinket)
        {
            if (!ShouldMemorize(trinket))
                throw new ArgumentException("Trinket cannot be memorized.");

            var traversable = trinket as TableTrinket;

            var memoryCache =
                new TableTrinket(
                    MemoryTableTrinketDataProvider.FromReader(traversable.GetReader(), traversable.FieldNames));

            return memoryCache;
        }
    }
}
