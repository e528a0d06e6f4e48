/*
 * Copies eligible table trinkets into memory-backed table trinkets. By default, eligibility means
 * a table provider of one of two kinds with cardinality of at most one million; callers may pass
 * their own test instead.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite;

namespace ElbeRix.Flow.Engine.Runtime
{
	public static class TrinketMemorizer
	{
		private const int MAX_CACHE_CARDINALITY = 1000000;
		
		public static async Task<bool> ShouldMemorize(Trinket trinket)
		{
			if (trinket is TableTrinket table &&
			    (table.Provider is TreasureTableTrinketDataProvider ||
			     table.Provider is SQLiteTableProvider))
			{
				// A cardinality of exactly 1000000 still qualifies, since the comparison is
				// inclusive.
				if (await table.Provider.GetCardinality() <= MAX_CACHE_CARDINALITY)
					return true;
			}

			return false;
		}

		public static Task<Trinket> Memorize(
			Trinket trinket)
		{
			return Memorize(trinket, ShouldMemorize);
		}

		public static async Task<Trinket> Memorize(
			Trinket trinket,
			Func<Trinket,Task<bool>> shouldMemorize)
		{
			var table = trinket as TableTrinket;
			
			// Non-table trinkets fail without calling shouldMemorize, because && short-circuits.
			bool canMemorize = table != null 
				&& await shouldMemorize(trinket);

			if (!canMemorize)
				throw new ArgumentException("Trinket cannot be memorized.");

			// The reader is disposed once the in-memory provider is built, even if FromReader
			// throws.
			using (var reader = await table.GetReader())
			{
				var provider = await MemoryTableTrinketDataProvider.FromReader(reader, table.FieldNames);

				return new TableTrinket(provider);
			}
		}
	}
}
