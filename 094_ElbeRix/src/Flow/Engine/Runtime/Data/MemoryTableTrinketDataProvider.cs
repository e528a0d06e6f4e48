/*
 * Holds a whole table in memory as an array of field names plus an array of rows. The table can be
 * built from dictionaries, from column sequences, by draining another provider's reader, or from a
 * packed form. Since every row is read in up front, cardinality is just the row count and any row
 * can be fetched by index. Pack and the packed constructor are a round trip: rows travel through a
 * TableSegment and field names through a packed string list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class MemoryTableTrinketDataProvider : ITableTrinketDataProvider, ICanBePacked {
        public static MemoryTableTrinketDataProvider FromReader(ITableTrinketReader reader, IEnumerable<string> fieldOrder) {
            return new MemoryTableTrinketDataProvider(fieldOrder, reader.ToRowEnumerable());
        }

        protected String[] Fields;
        protected TrinketRow[] Rows;

        public MemoryTableTrinketDataProvider(List<Dictionary<String, Trinket>> trinkets, IEnumerable<String> fieldOrder) {
            Fields = fieldOrder.ToArray();
            // Values are taken from each dictionary in Fields order, so every dictionary needs
            // every field name as a key: a missing key throws KeyNotFoundException and extra keys
            // are dropped. An empty list gives a zero-length row array.
            if (trinkets.Any()) Rows = trinkets.Select(d => new TrinketRow(Fields.Select(f => d[f]).ToArray())).ToArray();
            else Rows = new TrinketRow[0];
        }

        internal MemoryTableTrinketDataProvider(IEnumerable<String> fieldNames, IEnumerable<TrinketRow> rows) {
            Fields = fieldNames.ToArray();
            Rows = rows.ToArray();
        }

        public MemoryTableTrinketDataProvider(IEnumerable<String> fieldNames, IEnumerable<IEnumerable<Trinket>> rows) {
            Fields = fieldNames.ToArray();
            Rows = rows.Select(r => new TrinketRow(r)).ToArray();
        }

        public MemoryTableTrinketDataProvider(ITableTrinketDataProvider provider, IEnumerable<String> fieldNames) {
            var rows = new List<TrinketRow>();
            Fields = fieldNames.ToArray();
            using (var reader = provider.GetReader()) {
                while (reader.Read()) {
                    // Each value is looked up by name on the reader's current row, so the columns
                    // follow the fieldNames order whatever the source order is.
                    rows.Add(new TrinketRow(fieldNames.Select(f => reader[f])));
                }
                // The rows are copied into the array while the reader is still open, before the
                // using block disposes it.
                Rows = rows.ToArray();
            }
        }

        public IEnumerable<string> FieldNames {
            get { return Fields; }
        }

        public int GetCardinality() {
            return Rows.Length;
        }

        public ITableTrinketReader GetReader() {
            // If either field is null, the reader sees an empty table instead.
            return new MemoryTableReader(Fields ?? new String[0], Rows ?? new TrinketRow[0]);
        }

        public bool SupportsRandomAccess() {
            return true;
        }

        public IEnumerable<Trinket> TrinketsAt(int index) {
            // The index is zero-based into Rows, and one outside 0..GetCardinality()-1 throws
            // IndexOutOfRangeException.
            return Rows[index].Columns;
        }

        public IEnumerable<Treasure> FindTreasures() {
            // Opens a temporary reader over this table and disposes it once FindTreasures returns.
            using (var reader = GetReader()) return reader.FindTreasures();
        }

        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedMemoryTableTrinketDataProvider {
                Data = packingContext.Pack(new TableSegment(Rows)),
                Fields = Fields.ToList()
            };
        }

        public MemoryTableTrinketDataProvider(PackedMemoryTableTrinketDataProvider packed, PackingContext packingContext) {
            // The packed field list is read through its Thing property, and the rows come from
            // unpacking the TableSegment.
            Rows = Unpacker.Unpack<TableSegment>(packed.Data, packingContext).Rows.ToArray();
            Fields = packed.Fields.Thing.ToArray();
        }
    }
}
