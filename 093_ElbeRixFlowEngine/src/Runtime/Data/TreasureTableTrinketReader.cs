/*
 * Reads a TreasureTableTrinketDataProvider's rows forward, one at a time, holding only the current
 * page in memory. Each Read advances a global row index, stops at the provider's cardinality and,
 * whenever the index starts a new page, opens the next saved segment and unpacks it into
 * currentSegment. The column accessors then map the global index to a position inside that
 * segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TreasureTableTrinketReader : ITableTrinketReader
    {
        private readonly TreasureTableTrinketDataProvider dataProvider;
        /// <summary>
        /// Built once from the provider's field order; Dictionary.Add throws if a field name
        /// appears twice.
        /// </summary>
        private readonly Dictionary<String, int> fieldOrdinalsByName = new Dictionary<String, int>();

        private TableSegment currentSegment;
        private readonly ITreasurer treasurer;
        private readonly IPackingKit packingKit;
        /// <summary>
        /// Both indexes start at -1 so the first Read moves to row 0 and loads segment 0.
        /// </summary>
        private int rowIndex = -1;
        private int segmentIndex = -1;

        internal TreasureTableTrinketReader(TreasureTableTrinketDataProvider dataProvider, ITreasurer treasurer, IPackingKit packingKit)
        {
            this.dataProvider = dataProvider;
            this.treasurer = treasurer;
            this.packingKit = packingKit;

            var fields = dataProvider.Fields.ToArray();
            for (int i = 0; i < fields.Length; i++)
            {
                fieldOrdinalsByName.Add(fields[i], i);
            }
        }

        /// <summary>
        /// Every accessor throws until Read has been called at least once.
        /// </summary>
        public Trinket this[int index] => ThrowIfBeforeFirstRead(() => CurrentRow.Columns[index]);

        public Trinket this[String fieldName] => ThrowIfBeforeFirstRead(() => CurrentRow.Columns[fieldOrdinalsByName[fieldName]]);

        public IEnumerable<Trinket> Trinkets => ThrowIfBeforeFirstRead(() => CurrentRow.Columns);

        public void Dispose()
        {
        }

        public async ValueTask<Boolean> Read()
        {
            rowIndex++;

            var cardinality = await dataProvider.GetCardinality();
            // After the end is reached, further calls keep increasing rowIndex and keep returning
            // false.
            if (rowIndex >= cardinality)
            {
                return false;
            }

            await EnsureSegmentLoaded();

            return true;
        }

        private T ThrowIfBeforeFirstRead<T>(Func<T> func)
        {
            if (rowIndex < 0)
            {
                throw new ProgrammerSanityException("Must call Read() before you can access data of the reader.");
            }

            return func();
        }

        private async Task EnsureSegmentLoaded()
        {
            // Page boundaries: with PageSize 512, rowIndex 0 loads segment 0 and 512 loads segment
            // 1, while rows in between reuse the loaded segment; each stream is closed right after
            // unpacking.
            if (rowIndex % dataProvider.PageSize == 0)
            {
                segmentIndex += 1;
                using (var stream = await treasurer.OpenTreasure(dataProvider.SegmentTreasures[segmentIndex]))
                {
                    this.currentSegment = packingKit.ReadAndUnpack<TableSegment, ITreasurer>(stream, Encoding.UTF8, treasurer);
                }
            }
        }

        /// <summary>
        /// Example: rowIndex 600 with PageSize 512 and segmentIndex 1 gives offset 512 and local
        /// row 88.
        /// </summary>
        private Int32 LocalRowIndex => rowIndex - SegmentOffset; 

        private TrinketRow CurrentRow => currentSegment.Rows[LocalRowIndex];

        private Int32 SegmentOffset => dataProvider.PageSize * segmentIndex;
    }
}
