/*
 * Stores a table of trinket rows as a series of saved blobs, one per page of rows, and reads them
 * back in order. FromReader drains a source reader, packs each full page into a TableSegment,
 * saves it through the treasurer and keeps the returned handles. A short final page is saved the
 * same way unless the whole table is small enough for the fallback provider. Readers handed out by
 * GetReader reopen the segments one by one, so access is forward-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Flow.Engine.Runtime.Data.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TreasureTableTrinketDataProvider
        : ITableTrinketDataProvider, ICanBePacked, ITypeConvertable
    {
        private readonly int cardinality;
        private readonly int pageSize;
        private readonly Treasure[] segmentTreasures;
        private readonly string[] fields;
        private readonly ITreasurer treasurer;
        private readonly IPackingKit packingKit;

        /// <summary>
        /// Default rows per segment, used by the shortest FromReader overload.
        /// </summary>
        public const int PAGE_SIZE = 512;

        public static ValueTask<ITableTrinketDataProvider> FromReader(ITableTrinketReader reader, IEnumerable<string> fields,
            ITreasurer treasurer, IPackingKit packingKit)
        {
            return FromReader(reader, fields, treasurer, PAGE_SIZE, packingKit);
        }

        public static ValueTask<ITableTrinketDataProvider> FromReader(ITableTrinketReader reader, IEnumerable<string> fields,
            ITreasurer treasurer, int pageSize, IPackingKit packingKit)
        {
            // With no fallback count, a non-empty last page is always saved as a blob.
            return FromReader(reader, fields, treasurer, pageSize, packingKit, null, null);
        }

        public static async ValueTask<ITableTrinketDataProvider> FromReader(ITableTrinketReader reader, IEnumerable<string> fields, ITreasurer treasurer, int pageSize, IPackingKit packingKit, int? fallbackCount, Func<IEnumerable<TrinketRow>, ITableTrinketDataProvider> fallbackFunc)
        {
            // Keeping fallbackCount below pageSize means a fallback can only happen before any
            // full page was saved: with pageSize 512 and fallbackCount 100, an 80-row table goes
            // to fallbackFunc and no blob is written.
            if (fallbackCount.HasValue && fallbackCount.Value >= pageSize)
            {
                throw new ArgumentException("The fallback count must not be larger than the page size.");
            }

            // count is the total of all rows read, kept apart from rows, which is reset after each
            // saved page.
            var count = 0;

            var treasures = new List<Treasure>();
            var rows = new List<TrinketRow>();

            while (await reader.Read())
            {
                rows.Add(new TrinketRow(reader.Trinkets));
                count++;

                if (rows.Count == pageSize)
                {
                    // The write callback packs the shared rows list, so the list is cleared only
                    // after this save has been awaited.
                    var treasure = await treasurer.SaveTreasure(s => { packingKit.PackAndWrite(new TableSegment(rows), s); return ValueTask.CompletedTask; });

                    treasures.Add(treasure);
                    rows.Clear();
                }
            }

            // An empty source skips this block and yields a provider with no segments and
            // cardinality 0, even when a fallback is given.
            if (rows.Any())
            {
                // Example: 600 rows with pageSize 512 save one full page, leaving 88 rows here;
                // with a fallback count of 100 they are still saved, because count is 600.
                if (fallbackCount.HasValue && count <= fallbackCount.Value)
                {
                    return fallbackFunc(rows);
                }
                var treasure = await treasurer.SaveTreasure(s => { packingKit.PackAndWrite(new TableSegment(rows), s); return ValueTask.CompletedTask; });
                treasures.Add(treasure);
            }

            return new TreasureTableTrinketDataProvider(treasures, count, pageSize,
                fields, treasurer, packingKit);
        }

        /// <summary>
        /// ToArray copies the treasures and fields, so later changes to the passed sequences do not
        /// reach the provider.
        /// </summary>
        private TreasureTableTrinketDataProvider(IEnumerable<Treasure> treasures, int cardinality, int pageSize, IEnumerable<string> fields, ITreasurer treasurer, IPackingKit packingKit)
        {
            this.segmentTreasures = treasures.ToArray();
            this.cardinality = cardinality;
            this.pageSize = pageSize;
            this.fields = fields.ToArray();
            this.packingKit = packingKit;
            this.treasurer = treasurer;
        }

        public IEnumerable<string> FieldNames => fields;

        public ValueTask<int> GetCardinality()
        {
            return new ValueTask<int>(cardinality);
        }

        public ValueTask<ITableTrinketReader> GetReader()
        {
            return new ValueTask<ITableTrinketReader>(new TreasureTableTrinketReader(this, treasurer, packingKit));
        }

        /// <summary>
        /// Rows exist only in segments loaded in sequence, so indexed access is refused.
        /// </summary>
        public Boolean SupportsRandomAccess()
        {
            return false;
        }

        public ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
        {
            throw new NotSupportedException("Random access is not supported.");
        }

        /// <summary>
        /// Yields the provider's own segment handles first, then any handles a reader over those
        /// segments reports.
        /// </summary>
        public async IAsyncEnumerable<Treasure> FindTreasures()
        {
            foreach (var treasure in segmentTreasures)
            {
                yield return treasure;
            }

            await foreach (var treasure in DigForTreasures())
            {
                yield return treasure;
            }
        }

        private async IAsyncEnumerable<Treasure> DigForTreasures()
        {
            // The finally block disposes the reader even when the caller stops enumerating early.
            var reader = await GetReader();
            try
            {

                await foreach (var treasure in reader.FindTreasures())
                {
                    yield return treasure;
                }
            }
            finally
            {
                reader?.Dispose();
            }
        }

        internal int PageSize => pageSize;

        internal IReadOnlyList<Treasure> SegmentTreasures => segmentTreasures;

        internal IEnumerable<string> Fields => fields;

        /// <summary>
        /// Cardinality and page size are stored as strings; the packed-form constructor parses them
        /// back with int.Parse.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedTreasureTableTrinketDataProvider
            {
                Fields = Fields.ToList(),
                Cardinality = cardinality.ToString(),
                PageSize = PageSize.ToString(),
                Treasures = Packer.PackMany(SegmentTreasures.Cast<ICanBePacked>(), packingContext)
            };
        }

        /// <summary>
        /// The treasurer and packing kit are not part of the packed form; both are taken from the
        /// context, so they must be on it before unpacking.
        /// </summary>
        public TreasureTableTrinketDataProvider(PackedTreasureTableTrinketDataProvider packed, PackingContext packingContext)
            : this(
                Unpacker.UnpackMany<Treasure>(packed.Treasures, packingContext),
                int.Parse(packed.Cardinality),
                int.Parse(packed.PageSize),
                packed.Fields.Thing,
                packingContext.Peek<ITreasurer>(),
                packingContext.Peek<IPackingKit>()
            )
        { }

        /// <summary>
        /// Same as the packed-form constructor, but the values come already typed from the
        /// container.
        /// </summary>
        public TreasureTableTrinketDataProvider(TreasureTableTrinketDataProviderContainer container, PackingContext context)
            : this(
                container.Tresures, 
                container.Cardinality, 
                container.PageSize,
                container.Fields,
                context.Peek<ITreasurer>(),
                context.Peek<IPackingKit>())
        { }
    }
}
