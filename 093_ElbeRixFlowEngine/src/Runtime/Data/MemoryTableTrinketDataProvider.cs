/*
 * Holds a whole table in memory as an array of field names plus an array of TrinketRow. The rows
 * come from a reader, from dictionaries keyed by field name, from ready-made rows, or by copying
 * the chosen fields out of another provider's reader. Readers, cardinality and random access by
 * row index all work straight off these two arrays. Packing stores the rows in a TableSegment with
 * the field list beside it, and the packed-form constructor reads both back.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;

using System.Collections.Generic;


namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class MemoryTableTrinketDataProvider : ITableTrinketDataProvider, ICanBePacked, ITypeConvertable {
        /// <summary>
        /// Column positions in every row are read against this order, so column i belongs to
        /// Fields[i].
        /// </summary>
        protected readonly string[] Fields;
        protected readonly TrinketRow[] Rows;

        public static async ValueTask<MemoryTableTrinketDataProvider> FromReader(ITableTrinketReader reader,
            IEnumerable<string> fieldOrder) {
            // Reads every row of the reader into memory. The fieldOrder is taken as given and is
            // not checked against the reader's own columns.
            var rows = await reader.ToRowEnumerable().Select(r => new TrinketRow(r)).ToArrayAsync();
            return new MemoryTableTrinketDataProvider(fieldOrder, rows);
        }


        /// <summary>
        /// Each dictionary is reordered into Fields order: with fields ["a","b"], {"b":x,"a":y}
        /// becomes the row [y,x]. A dictionary that lacks a listed field throws
        /// KeyNotFoundException from its indexer. An empty list gives the shared empty array.
        /// </summary>
        public MemoryTableTrinketDataProvider(IList<Dictionary<string, Trinket>> trinkets, IEnumerable<string> fieldOrder) {
            Fields = fieldOrder.ToArray();
            if (trinkets.Any())
                Rows = trinkets
                    .Select(d => new TrinketRow(Fields.Select(f => d[f]).ToArray()))
                    .ToArray();
            else
                Rows = System.Array.Empty<TrinketRow>();
        }

        public MemoryTableTrinketDataProvider(IEnumerable<string> fieldNames,
            IEnumerable<TrinketRow> rows) {
            Fields = fieldNames.ToArray();
            Rows = rows.ToArray();
        }

        /// <summary>
        /// Keeps the caller's array without copying it, so later writes to that array show through
        /// Rows. Create reaches this overload because it passes a TrinketRow[].
        /// </summary>
        internal MemoryTableTrinketDataProvider(IEnumerable<string> fieldNames,
            TrinketRow[] rows) {
            Fields = fieldNames.ToArray();
            Rows = rows;
        }

        public MemoryTableTrinketDataProvider(IEnumerable<string> fieldNames,
            IEnumerable<IEnumerable<ElbeRix.Flow.Engine.Runtime.Data.Trinket>> rows) {
            Fields = fieldNames.ToArray();
            Rows = rows
                .Select(r => new TrinketRow(r))
                .ToArray();
        }

        /// <summary>
        /// Copies only the requested fields, by name and in the given order, from each row of the
        /// other provider's reader. The reader is disposed once the loop ends.
        /// </summary>
        public static async Task<MemoryTableTrinketDataProvider> Create(ITableTrinketDataProvider provider,
            IEnumerable<string> fieldNames) {
            var rows = new List<TrinketRow>();
            var fields = fieldNames.ToArray();
            using (var reader = await provider.GetReader())
                while (await reader.Read())
                    rows.Add(new TrinketRow(fields.Select(f => reader[f])));
            return new MemoryTableTrinketDataProvider(fields, rows.ToArray());
        }

        public IEnumerable<string> FieldNames
        {
            get { return Fields; }
        }

        public IEnumerable<TrinketRow> TrinketRows
        {
            get { return Rows; }
        }

        public ValueTask<int> GetCardinality()
        {
            return new ValueTask<int>(Rows.Length);
        }

        public ValueTask<ITableTrinketReader> GetReader()
        {
            // Each call builds a fresh reader over the shared arrays, so several readers can walk
            // the table independently.
            return new ValueTask<ITableTrinketReader>(new MemoryTableReader(Fields ?? System.Array.Empty<string>(), Rows ?? System.Array.Empty<TrinketRow>()));
        }

        public bool SupportsRandomAccess()
        {
            return true;
        }

        public ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
        {
            // An index outside 0..Rows.Length-1 throws IndexOutOfRangeException from the array
            // access.
            return new ValueTask<IEnumerable<Trinket>>(Rows[index].Columns);
        }

        public async IAsyncEnumerable<Treasure> FindTreasures()
        {
            // The reader is disposed when enumeration finishes or is abandoned early.
            using (var reader = await GetReader())
            {
                await foreach (var treasure in reader.FindTreasures())
                {
                    yield return treasure;
                }
            }
        }

        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedMemoryTableTrinketDataProvider() {
                Data = packingContext.Pack(new TableSegment(Rows)),
                Fields = Fields.ToList(),
            };
        }

        public MemoryTableTrinketDataProvider(PackedMemoryTableTrinketDataProvider packed, PackingContext packingContext) {
            Rows = packed.Data.Unpack<TableSegment>(packingContext).Rows.ToArray();
            Fields = packed.Fields.Thing.ToArray();
        }
    }
}
