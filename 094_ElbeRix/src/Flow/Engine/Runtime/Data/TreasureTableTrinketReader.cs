/*
 * Forward-only reader over a TreasureTableTrinketDataProvider's segments. Read advances a
 * table-wide row index, stops at the cardinality, and loads the next segment whenever the index
 * crosses a page boundary. The indexers then find the current row by subtracting that segment's
 * start offset. Only one segment is held at a time, and touching data before the first Read throws
 * ProgrammerSanityException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TreasureTableTrinketReader : ITableTrinketReader, ITableTrinketRecord, IDisposable
    {
        readonly TreasureTableTrinketDataProvider dataProvider;
        /// <summary>
        /// Both indexes start at -1, meaning "before the first Read", so the first Read lands on
        /// row 0 and loads segment 0.
        /// </summary>
        int rowIndex = -1;
        int segmentIndex = -1;
        readonly Dictionary<string, int> fieldOrdinalsByName =
            new Dictionary<string, int>();
        TableSegment currentSegment;
        readonly ITreasurer treasurer;
        readonly IPackingKit packingKit;

        internal TreasureTableTrinketReader(
            TreasureTableTrinketDataProvider dataProvider,
            ITreasurer treasurer,
            IPackingKit packingKit)
        {
            this.dataProvider = dataProvider;
            this.treasurer = treasurer;
            this.packingKit = packingKit;
            
            int ordinal = 0;
            // Maps each field name to its column ordinal for the string indexer; a duplicate name
            // makes Add throw.
            foreach (var fieldName in dataProvider.Fields.ToArray())
                fieldOrdinalsByName.Add(fieldName, ordinal++);
        }

        public Trinket this[int index]
        {
             get { return ThrowIfBeforeFirstRead(() => CurrentRow.Columns[index]); }
        }

        public Trinket this[string fieldName]
        {
            get { return ThrowIfBeforeFirstRead(() => CurrentRow.Columns[fieldOrdinalsByName[fieldName]]); }
        }

        public IEnumerable<Trinket> Trinkets
        {
            get
            {
                return ThrowIfBeforeFirstRead(() => CurrentRow.Columns);
            }
        }

        public void Dispose()
        {
        }

        public bool Read()
        {
            rowIndex++;
            // Once the index reaches the cardinality, no segment is loaded, so an empty table
            // never opens a treasure.
            if (rowIndex >= dataProvider.GetCardinality()) return false;

            EnsureSegmentLoaded();

            return true;
        }

        T ThrowIfBeforeFirstRead<T>(Func<T> func)
        {
            if (rowIndex < 0)
                throw new ProgrammerSanityException(
                    "Must call Read() before you can access data of the reader.");
            return func();
        }

        void EnsureSegmentLoaded()
        {
            // With pageSize 512, rows 0, 512 and 1024 load segments 0, 1 and 2, and the rows
            // between reuse currentSegment; this works only because Read moves strictly one row at
            // a time.
            if (rowIndex % dataProvider.PageSize == 0)
            {
                segmentIndex++;
                using (var stream = treasurer.OpenTreasure(dataProvider.SegmentTreasures[segmentIndex]))
                {
                    currentSegment = packingKit
                        .ReadAndUnpack<TableSegment, ITreasurer>(stream, Encoding.UTF8, treasurer);
                }
            }
        }

        /// <summary>
        /// For example, rowIndex 700 in segment 1 gives 700 − 512 = 188.
        /// </summary>
        int LocalRowIndex { get { return rowIndex - SegmentOffset; } }

        TrinketRow CurrentRow
        {
            get { return currentSegment.Rows[LocalRowIndex]; }
        }

        int SegmentOffset { get { return dataProvider.PageSize * segmentIndex; } }
    }
}
