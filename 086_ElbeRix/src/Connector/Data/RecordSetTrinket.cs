/*
 * Wraps a table of trinket rows as a single trinket. A RecordSetContract supplies the ordered
 * field names, and an IRecordSetTrinketProvider supplies the rows through a reader. Enumeration,
 * comparison and the binary-data passes each get a reader from the provider and walk its rows,
 * pairing each column position with the contract field at the same index. For serialization,
 * __Data exposes the rows as a jagged array. When set, it rebuilds an in-memory
 * SerializableRecordSetTrinketProvider under whatever field names Contract holds at that moment.
 * The nested provider stores field names and rows in arrays and offers a key/value list view for
 * XML and JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Contracts;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElbeRix.Connector.Data
{
    [Serializable]
    public class RecordSetTrinket : Trinket
    {
        /// <summary>
        /// Ordered field names. GetEnumerator maps reader column i to name i here, so this order
        /// must match the provider's column order.
        /// </summary>
        private RecordSetContract contract;
        /// <summary>
        /// Source of rows. It is replaced by an in-memory provider when __Data is set, or before
        /// binary serialization if it is not already in-memory.
        /// </summary>
        private IRecordSetTrinketProvider provider;

        /// <summary>
        /// Builds an empty set with no fields and an empty in-memory provider, so cardinality is 0.
        /// CompareTo treats a null argument as a set built this way.
        /// </summary>
        public RecordSetTrinket()
        {
            this.contract = new RecordSetContract(Enumerable.Empty<string>());
            this.provider = new SerializableRecordSetTrinketProvider();
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Both arguments are required. Each construction gets a fresh Guid.
        /// </summary>
        public RecordSetTrinket(RecordSetContract contract, IRecordSetTrinketProvider provider)
        {
            if (object.Equals(contract, null))
                throw new ArgumentNullException("contract");
            if (object.Equals(provider, null))
                throw new ArgumentNullException("provider");
            this.contract = contract;
            this.provider = provider;
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Shares the input's provider, so both sets read the same rows, but applies a new contract
        /// built from fieldNames. Names are matched to the provider's columns by position, not by
        /// name.
        /// </summary>
        public RecordSetTrinket(RecordSetTrinket inputRecordSet, IEnumerable<string> fieldNames)
        {
            this.provider = inputRecordSet.Provider;
            this.contract = new RecordSetContract(fieldNames);
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Identity of this instance, new on every construction. The public setter lets
        /// deserialization restore a stored value.
        /// </summary>
        public Guid Guid { get; set; }

        public RecordSetContract Contract
        {
            get { return contract; }
            set { contract = value; }
        }

        /// <summary>
        /// Excluded from XML and JSON. Those serializers read and write the rows through __Data
        /// instead.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public IRecordSetTrinketProvider Provider { get { return provider; } }

        /// <summary>
        /// Delegates to the provider. The in-memory provider returns a new
        /// MemoryRecordTrinketReader on each call.
        /// </summary>
        public IRecordTrinketReader GetReader() { return provider.GetReader(); }

        public int GetCardinality()
        {
            return provider.GetCardinality();
        }

        /// <summary>
        /// Returns fixed text instead of converting the rows. Row data is available through
        /// GetEnumerator or GetReader.
        /// </summary>
        public override object ToNativeType()
        {
            return "<table data>";
        }

        /// <summary>
        /// Sets with fewer rows sort first. With equal counts, rows are compared pairwise as
        /// RecordTrinkets and the first nonzero result wins. Example: sets of 2 and 3 rows give -1
        /// without reading any row.
        /// </summary>
        public override int CompareTo(object obj)
        {
            // will throw an exception if obj is not RecordSet
            RecordSetTrinket other = (obj ?? new RecordSetTrinket()) as RecordSetTrinket;
            // Reached only for a non-null object of another type, since null has already become an
            // empty set.
            if (other == null)
                throw new InvalidOperationException();

            // compare cardinality, then values, stopping at the first inequality
            int result = this.GetCardinality().CompareTo(other.GetCardinality());
            if (result != 0)
                return result;
            // Two empty sets are equal without opening any reader.
            if ((this.GetCardinality() == 0) && (other.GetCardinality() == 0))
                return 0;

            // Because the counts match, the loop ends when both sets are exhausted. result stays 0
            // if every pair compared equal.
            IEnumerator<RecordTrinket> thisEnumerator = GetEnumerator();
            IEnumerator<RecordTrinket> otherEnumerator = other.GetEnumerator();
            while (thisEnumerator.MoveNext() && otherEnumerator.MoveNext())
            {
                result = thisEnumerator.Current.CompareTo(otherEnumerator.Current);
                if (result != 0)
                    return result;
            }
            return result;
        }

        /// <summary>
        /// Lazy: the reader is obtained when enumeration starts. Each row becomes a new
        /// RecordTrinket with field i set to column i. A row with fewer columns than fields throws
        /// from ElementAt, and extra columns are ignored.
        /// </summary>
        public IEnumerator<RecordTrinket> GetEnumerator()
        {
            IRecordTrinketReader reader = GetReader();
            while (reader.Read())
            {
                RecordTrinket rt = new RecordTrinket();
                for (int i = 0; i < Contract.FieldNames.Count(); i++)
                    rt[Contract.FieldNames.ElementAt(i)] = reader.Trinkets.ElementAt(i);
                yield return rt;
            }
        }

        /// <summary>
        /// Since IRecordSetTrinketProvider is not serializable, we need to convert its data to serializeable contents.
        /// This is a serializeable proxy for the "Data" property (which is a table of trinkets).
        /// </summary>
        [XmlArray("Data")]
        [JsonProperty("Data")]
        public Trinket[][] __Data
        {
            // Copies every row's trinkets from the current provider into an array. The reader is
            // disposed when done.
            get
            {
                List<Trinket[]> result = new List<Trinket[]>();
                using (IRecordTrinketReader reader = provider.GetReader())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.Trinkets.ToArray());
                    }
                }
                return result.ToArray();
            }
            set
            {
                // Null is rejected. An empty array gives a provider with zero rows.
                if (value == null)
                    throw new ArgumentNullException("value");
                // Field names come from Contract as it is now, so columns line up with names only
                // if Contract was assigned first.
                provider = new SerializableRecordSetTrinketProvider(Contract.FieldNames, value);
            }
        }

        /// <summary>
        /// Before binary serialization, any other provider is replaced by an in-memory copy
        /// of its rows under the contract fields. After this the set no longer shares live data with
        /// its source.
        /// </summary>
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            // A provider that is already in-memory is left as is, so serializing twice does not
            // copy the rows again.
            if (!(provider is SerializableRecordSetTrinketProvider))
                provider = new SerializableRecordSetTrinketProvider(contract.FieldNames, __Data);
        }

        /// <summary>
        /// Walks every row and forwards the call to each cell. Record and record-set cells forward
        /// it further down.
        /// </summary>
        public override void TurnOffBinaryToStringConvertion()
        {
            IRecordTrinketReader reader = GetReader();
            while (reader.Read())
            {
                foreach (Trinket t in reader.Trinkets)
                {
                    t.TurnOffBinaryToStringConvertion();
                }
            }
        }

        /// <summary>
        /// Every cell adds its binary payloads to the shared map, which is filled in place.
        /// </summary>
        public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
        {
            IRecordTrinketReader reader = GetReader();
            while (reader.Read())
            {
                foreach (Trinket t in reader.Trinkets)
                {
                    t.GetBinaryData(binaryData);
                }
            }
        }

        /// <summary>
        /// Counterpart of GetBinaryData: each cell reads its payload back from the same Guid-keyed
        /// map.
        /// </summary>
        public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
        {
            IRecordTrinketReader reader = GetReader();
            while (reader.Read())
            {
                foreach (Trinket t in reader.Trinkets)
                {
                    t.SetBinaryData(binaryData);
                }
            }
        }

        /// <summary>
        /// This is non-dynamic implementation of IRecordSetTrinketProvider that may be serialized.
        /// If no serialization is needed, a dynamic IRecordSetTrinketProvider implementation would suffice.
        /// </summary>
        [Serializable]
        public class SerializableRecordSetTrinketProvider : IRecordSetTrinketProvider, IDisposable
        {

            /// <summary>
            /// Column names, where index i names Columns[i] of every row. They stay null until a
            /// constructor or the __Trinkets setter fills them.
            /// </summary>
            protected string[] Fields;
            /// <summary>
            /// One entry per row. GetCardinality reports its length, or 0 while it is null.
            /// </summary>
            protected TrinketRow[] Rows;


            protected virtual void Dispose(bool isDisposing)
            {
                // protected members are owned by this class only, no need to clean them
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Leaves Fields and Rows null, so the provider reports zero rows and reads as empty.
            /// </summary>
            public SerializableRecordSetTrinketProvider()
            {
            }

            /// <summary>
            /// Orders each dictionary's values by fieldOrder. Keys outside fieldOrder are dropped,
            /// and a missing field throws KeyNotFoundException. Example: fields [a, b] and row {b:
            /// 2, a: 1} become Columns [1, 2].
            /// </summary>
            public SerializableRecordSetTrinketProvider(List<Dictionary<string, Trinket>> trinkets, IEnumerable<string> fieldOrder)
            {
                this.Fields = fieldOrder.ToArray();
                if (trinkets.Any())
                    this.Rows = trinkets.Select(d => new TrinketRow { Columns = Fields.Select(f => d[f]).ToArray() }).ToArray();
                else
                    this.Rows = new TrinketRow[0];
            }

            /// <summary>
            /// Rows are copied as given, each enumerated once into an array.
            /// </summary>
            public SerializableRecordSetTrinketProvider(IEnumerable<string> fieldNames, IEnumerable<IEnumerable<Trinket>> rows)
            {
                this.Fields = fieldNames.ToArray();
                this.Rows = rows.Select(r => new TrinketRow { Columns = r.ToArray() }).ToArray();
            }

            /// <summary>
            /// Copies by name through the reader's string indexer, so source columns may be in any
            /// order. The copy holds only the listed fields, in fieldNames order.
            /// </summary>
            public SerializableRecordSetTrinketProvider(IRecordSetTrinketProvider provider, IEnumerable<string> fieldNames)
            {
                List<TrinketRow> lstRows = new List<TrinketRow>();
                this.Fields = fieldNames.ToArray();
                using (IRecordTrinketReader reader = provider.GetReader())
                {
                    while (reader.Read())
                    {
                        lstRows.Add(new TrinketRow { Columns = fieldNames.Select(f => reader[f]).ToArray() });
                    }
                    this.Rows = lstRows.ToArray();
                }
            }

            public int GetCardinality()
            {
                return Rows == null ? 0 : Rows.Length;
            }

            public IRecordTrinketReader GetReader()
            {
                // An unfilled provider reads as zero fields and zero rows.
                return new MemoryRecordTrinketReader(Fields ?? new string[0], Rows ?? new TrinketRow[0]);
            }

            [Serializable]
            public struct TrinketRow
            {
                /// <summary>
                /// The columns, in the same order as the Fields array
                /// </summary>
                public Trinket[] Columns;
            }



            /// <summary>
            /// One row as a list of key/trinket entries, used by the __Trinkets view.
            /// </summary>
            public class TrinketList
            {
                [XmlArray("Trinkets")]
                public List<RecordSetTrinketTrinketEntry> Trinkets
                { get; set; }
            }

            /// <summary>
            /// Since IRecordSetTrinketProvider is not serializable, we need to convert its data to serializeable contents.
            /// This is a serializeable proxy for the "Trinkets" property (which is a table of trinkets).
            /// </summary>
            [XmlArray("TrinketSets")]
            [JsonProperty("Trinkets")]
            public List<TrinketList> __Trinkets
            {
                // An unfilled provider serializes as an empty list.
                get
                {
                    if (this.Fields == null)
                        return new List<TrinketList>();

                    // Example: Fields [a, b] with one row [x, y] yields one list whose entries are
                    // a=x and b=y.
                    int[] fieldIndexes = Enumerable.Range(0, this.Fields.Length).ToArray();
                    return Rows.Select
                        (r => new TrinketList { Trinkets = fieldIndexes.Select(i => new RecordSetTrinketTrinketEntry { Key = Fields[i], Trinket = r.Columns[i] }).ToList() }).ToList();
                }
                set
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    // Copy the Dictionary into our own elements.
                    if (value.Any())
                    {
                        // Field names come from the first list only. Later lists are read by
                        // position, so their entries must follow the same key order.
                        Fields = value.First().Trinkets.Select(t => t.Key).ToArray();
                        Rows = value.Select(x => new TrinketRow { Columns = x.Trinkets.Select(t => t.Trinket).ToArray() }).ToArray();
                    }
                    else
                    {
                        // An empty list resets the provider to zero fields and zero rows.
                        Fields = new string[0];
                        Rows = new TrinketRow[0];
                    }
                }
            }
        }

        /// <summary>
        /// For JSON serialization
        /// </summary>
        public class RecordSetTrinketTrinketEntry
        {
            public string Key { get; set; }
            public Trinket Trinket { get; set; }
        }
    }
}
