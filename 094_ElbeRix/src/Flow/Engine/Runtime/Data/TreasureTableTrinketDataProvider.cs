/*
 * Stores a table on disk as fixed-size pages. FromReader drains a reader into TrinketRow buffers
 * of pageSize rows, saves each full buffer as a packed TableSegment through the treasurer, and
 * keeps the saved treasures in order along with the row count and field names. Reading goes
 * through TreasureTableTrinketReader, which loads one segment at a time, so random access is not
 * offered. Pack and the packed constructor carry the handles, count, page size and fields; on
 * unpacking, the treasurer and packing kit come from the packing context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// A disk backed ITableTrinketDataProvider, which breaks up the
    /// data into pages that are stored on disk treasures.
    /// </summary>
    public class TreasureTableTrinketDataProvider :
        ITableTrinketDataProvider, ICanBePacked
    {
        /// <summary>
        /// Default rows per segment; the factory's in-memory threshold must stay below it.
        /// </summary>
        internal const int PAGE_SIZE = 512;

        readonly int cardinality;
        readonly int pageSize;
        readonly Treasure[] segmentTreasures;
        readonly string[] fields;
        readonly ITreasurer treasurer;
        readonly IPackingKit packingKit;

        /// <summary>
        /// Creates an ITableTrinketDataProvider from an ITableTrinketReader.
        /// </summary>
        /// <param name="fields">Defines the column order in the reader.</param>
        public static ITableTrinketDataProvider FromReader(
            ITableTrinketReader reader,
            IEnumerable<string> fields,
            ITreasurer treasurer, IPackingKit packingKit)
        {
            return FromReader(reader, fields, treasurer, PAGE_SIZE, packingKit);
        }

        
        /// <summary>
        /// With no fallback, every row goes into segments, and an empty reader yields a provider
        /// with no segments.
        /// </summary>
        internal static ITableTrinketDataProvider FromReader(
            ITableTrinketReader reader,
            IEnumerable<string> fields,
            ITreasurer treasurer, int pageSize,
            IPackingKit packingKit)
        {
            return FromReader(reader, fields, treasurer, pageSize, packingKit, null, null);
        }

        /// <summary>
        /// When count ends at or below fallbackCount, fallbackFunc receives the buffered rows
        /// instead. With fallbackCount 256 and pageSize 512, 200 rows go to fallbackFunc, while 600
        /// rows become one saved page of 512 rows and one of 88.
        /// </summary>
        internal static ITableTrinketDataProvider FromReader(
            ITableTrinketReader reader,
            IEnumerable<string> fields,
            ITreasurer treasurer, int pageSize,
            IPackingKit packingKit, int? fallbackCount,
            Func<IEnumerable<TrinketRow>, ITableTrinketDataProvider> fallbackFunc)
        {
            if (fallbackCount.HasValue)
            {
                // Requiring fallbackCount below pageSize guarantees that no page has been flushed
                // when the fallback fires, so the buffer then holds the whole table.
                if (fallbackCount.Value >= pageSize)
                    throw new ArgumentException("The fallback count must not be larger than the page size.");
            }

            var count = 0;
			var treasures = new List<Treasure>();

			var rows = new List<TrinketRow>();
            while (reader.Read())
            {
                rows.Add(new TrinketRow(reader.Trinkets));
                count++;

                // A full page is written and the buffer cleared, so at most pageSize rows sit in
                // the buffer at once.
                if (rows.Count == pageSize)
                {
                    treasures.Add(treasurer.SaveTreasure(s =>
                    packingKit.PackAndWrite(new TableSegment(rows),
                        s)));
                    rows.Clear();
                }
            }

            // Empty input, or input that is an exact multiple of pageSize, leaves nothing here, so
            // no empty segment is saved and the fallback is skipped; an empty table becomes a
            // provider with cardinality 0 and no segments.
            if (rows.Any())
            {
                if (fallbackCount.HasValue && count <= fallbackCount.Value)
                    return fallbackFunc(rows);
                treasures.Add(treasurer.SaveTreasure(s => packingKit.PackAndWrite(new TableSegment(rows), s)));
            }


            return new TreasureTableTrinketDataProvider(
                treasures,
                count,
                pageSize,
                fields,
                treasurer,
                packingKit
            );

        }

        TreasureTableTrinketDataProvider(IEnumerable<Treasure> treasures, int cardinality, int pageSize, IEnumerable<string> fields,
	        ITreasurer treasurer, IPackingKit packingKit)
        {
            // Copies the sequences into arrays, so the provider keeps fixed lists of segments and
            // fields.
            segmentTreasures = treasures.ToArray();
            this.cardinality = cardinality;
            this.pageSize = pageSize;
            this.fields = fields.ToArray();
            this.packingKit = packingKit;
            this.treasurer = treasurer;
        }

        public IEnumerable<string> FieldNames
        {
            get { return fields; }
        }

        public int GetCardinality()
        {
            return cardinality;
        }

        public ITableTrinketReader GetReader()
        {
            return new TreasureTableTrinketReader(this, treasurer, packingKit);
        }

        public bool SupportsRandomAccess()
        {
            return false;
        }

        public IEnumerable<Trinket> TrinketsAt(int index)
        {
            throw new NotSupportedException("Random access is not supported.");
        }

        /// <summary>
        /// Returns the segment handles themselves plus any treasures referenced by cell values.
        /// Those are found by reading every segment back, but only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<Treasure> FindTreasures()
        {
            return SegmentTreasures.Concat(DigForTreasures());
        }

        IEnumerable<Treasure> DigForTreasures()
        {
            // TreasureTableTrinketReader.Dispose does nothing, so disposing the reader here does
            // not stop the later lazy enumeration from using it.
            using (var reader = GetReader())
            {
                return reader.FindTreasures();
            }
        }

        internal int PageSize { get { return pageSize; } }

        internal IList<Treasure> SegmentTreasures { get { return segmentTreasures; } }

        internal IEnumerable<string> Fields { get { return fields; } }

        /// <summary>
        /// Cardinality and page size are stored as strings; the unpacking constructor reads them
        /// back with int.Parse.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedTreasureTableTrinketDataProvider
            {
                Fields = Fields.ToList(),
                Cardinality = cardinality.ToString(),
                PageSize = PageSize.ToString(),
                Treasures = SegmentTreasures.Cast<ICanBePacked>().PackMany(packingContext)
            };
        }

        /// <summary>
        /// The treasurer and packing kit are peeked from the packing context, so they must already
        /// be there before unpacking.
        /// </summary>
        public TreasureTableTrinketDataProvider(
            PackedTreasureTableTrinketDataProvider packed,
            PackingContext packingContext)
            : this(
                packed.Treasures.UnpackMany<Treasure>(packingContext),
                int.Parse(packed.Cardinality),
                int.Parse(packed.PageSize),
                packed.Fields.Thing,
                packingContext.Peek<ITreasurer>(),
                packingContext.Peek<IPackingKit>())
        { }
    }
}
