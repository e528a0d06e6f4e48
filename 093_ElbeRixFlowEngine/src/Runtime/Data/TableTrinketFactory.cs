/*
 * Decides where a table's rows are kept when a TableTrinket is built from a reader. The factory is
 * fixed to one of two strategies when it is built. In-memory loads every row into a
 * MemoryTableTrinketDataProvider. On-disk uses a SQLite-backed provider when the row type is
 * supported, a SQLite platform was given and the treasurer can get disk paths; otherwise it pages
 * rows into treasures through TreasureTableTrinketDataProvider. Both disk routes keep small tables
 * in a memory provider instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// Helps create ITableTrinket instances, which will have varying storage strategies.
    /// </summary>
    public class TableTrinketFactory : ITableTrinketFactory
    {
        /// <summary>
        /// Row-count threshold for staying in memory: the paged route keeps tables of up to this
        /// many rows, and the SQLite route keeps only tables below it. It must stay under PAGE_SIZE
        /// (512), or the paged FromReader throws ArgumentException.
        /// </summary>
        internal const int IN_MEMORY_TABLE_MAX_COUNT = 256;

        readonly Strategy strategy;
        readonly ITreasurer treasurer;
        readonly IPackingKit packingKit;
		readonly ISQLitePlatform sqlitePlatform;

        enum Strategy
        {
            StoreOnDisk,
            StoreInMemory
        }

        /// <summary>
        /// Creates an ITableTrinketFactory with the specified strategy.
        /// </summary>
        public static ITableTrinketFactory StoreOnDiskFactory(ITreasurer treasurer, IPackingKit packingKit)
        {
            return new TableTrinketFactory(Strategy.StoreOnDisk, treasurer, packingKit, null);
        }

		/// <summary>
		/// Supplying a SQLite platform is what makes the SQLite route possible in
		/// CreateTableTrinket for supported row types.
		/// </summary>
		public static ITableTrinketFactory StoreOnDiskFactory(ITreasurer treasurer, IPackingKit packingKit,
			ISQLitePlatform sqlitePlatform)
		{
			return new TableTrinketFactory(Strategy.StoreOnDisk, treasurer, packingKit, sqlitePlatform);
		}

		/// <summary>
		/// No treasurer or packing kit is given; both CreateTableTrinket overloads return before
		/// any disk helper runs, so those nulls are never used.
		/// </summary>
		public static ITableTrinketFactory StoreInMemoryFactory()
		{
			return new TableTrinketFactory(Strategy.StoreInMemory, null, null, null);
		}

		public async ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IComplexContents rowContents)
		{
			// Checked first so that the in-memory factory never reaches treasurer, which is null
			// for it.
			if (strategy == Strategy.StoreInMemory)
				return new TableTrinket(await MakeInMemoryProvider(reader, rowContents.Members.Keys));
			// All three conditions must hold, and any other case falls back to the paged provider;
			// && short-circuits, so the treasurer is only asked about disk paths once a platform
			// is known.
			if (SQLiteTableProvider.IsSupported(rowContents) && sqlitePlatform != null && treasurer.CanGetDiskPaths())
				return new TableTrinket(await MakeSQLiteProvider(reader, rowContents));
			return new TableTrinket(await MakeOnDiskProvider(reader, rowContents.Members.Keys));
		}

		/// <summary>
		/// Only field names are known here, with no row type to test, so this overload never
		/// chooses SQLite.
		/// </summary>
		public async ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IEnumerable<string> fieldOrder)
		{
			if (strategy == Strategy.StoreInMemory)
				return new TableTrinket(await MakeInMemoryProvider(reader, fieldOrder));
			return new TableTrinket(await MakeOnDiskProvider(reader, fieldOrder));
		}

		async ValueTask<ITableTrinketDataProvider> MakeInMemoryProvider(ITableTrinketReader reader,
			IEnumerable<string> fieldOrder)
		{
			return await MemoryTableTrinketDataProvider.FromReader(reader, fieldOrder);
		}

		async ValueTask<ITableTrinketDataProvider> MakeOnDiskProvider(ITableTrinketReader reader,
			IEnumerable<string> fieldOrder)
		{
			// Passes IN_MEMORY_TABLE_MAX_COUNT as the fallback count and a lambda that wraps the
			// buffered rows in a memory provider with the same field order, so small non-empty
			// tables skip disk pages.
			return await TreasureTableTrinketDataProvider.FromReader(
				reader,
				fieldOrder,
				treasurer,
				TreasureTableTrinketDataProvider.PAGE_SIZE,
				packingKit,
				IN_MEMORY_TABLE_MAX_COUNT,
				rows => new MemoryTableTrinketDataProvider(fieldOrder, rows));
		}

		async ValueTask<ITableTrinketDataProvider> MakeSQLiteProvider(ITableTrinketReader reader, IComplexContents rowType)
		{
			// First buffers rows in memory through a limited reader capped at
			// IN_MEMORY_TABLE_MAX_COUNT.
			var limitedReader = LimitedTableTrinketDataProvider.CreateLimitedReader(reader, IN_MEMORY_TABLE_MAX_COUNT);
			var inMemProvider = await MemoryTableTrinketDataProvider.FromReader(limitedReader, rowType.Members.Keys);
			// Reaching the cap means more rows may follow, so the buffered rows are replayed ahead
			// of the rest of the original reader and all of them go to SQLite. For example, a
			// 100-row table stays in memory, while a table that fills the 256-row buffer goes to
			// SQLite.
			if (await inMemProvider.GetCardinality() >= IN_MEMORY_TABLE_MAX_COUNT)
			{
				reader = ConcatenatedTableTrinketDataProvider.CreateConcatenatedReader(await inMemProvider.GetReader(),
					reader);
				return await SQLiteTableProvider.FromReader(reader, rowType, treasurer, sqlitePlatform);
			}
			else
			{
				return inMemProvider;
			}
		}

		/// <summary>
		/// The nullable arguments are only null for the in-memory strategy or when no SQLite
		/// platform is given.
		/// </summary>
		TableTrinketFactory(Strategy strategy, ITreasurer treasurerOrNull, IPackingKit packingKitOrNull, ISQLitePlatform sqlitePlatform)
        {
            this.strategy = strategy;
            this.treasurer = treasurerOrNull;
            this.packingKit = packingKitOrNull;
	        this.sqlitePlatform = sqlitePlatform;
        }
    }
}
