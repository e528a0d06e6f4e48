/*
 * Wraps a table of trinket rows as a single Trinket by pairing a RecordSetContract, which holds
 * the field names, with a provider that supplies a reader and a row count. Enumeration, comparison
 * and the binary-data passes all get their rows from provider.GetReader(), and each row's trinkets
 * are matched to contract field names by position. For serialization, the nested array-backed
 * provider holds fields and rows. __Data and __Trinkets expose that data to serializers, and
 * OnSerializing swaps any other provider for an array-backed copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Connector.Data
{
    [Serializable]
    public class RecordSetTrinket : Trinket
    {
        /// <summary>
        /// Used by serializers: the contract starts empty, and the provider keeps Fields and Rows
        /// null until its __Trinkets setter runs, so GetReader falls back to empty arrays.
        /// </summary>
        public RecordSetTrinket()
        {
            contract = new RecordSetContract(Enumerable.Empty<string>());
            provider = new SerializableRecordSetTrinketProvider();
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Both arguments are required, and each instance gets a fresh Guid.
        /// </summary>
        public RecordSetTrinket(RecordSetContract contract, IRecordSetTrinketProvider provider)
        {
            if (Equals(contract, null)) throw new ArgumentNullException("contract");
            if (Equals(provider, null)) throw new ArgumentNullException("provider");
            this.contract = contract;
            this.provider = provider;
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Shares the input's provider but labels its columns with fieldNames by position; the data
        /// is not reshaped. For example, input fields A,B,C with names X,Y give records where X is
        /// column 0 and Y is column 1.
        /// </summary>
        public RecordSetTrinket(RecordSetTrinket inputRecordSet, IEnumerable<string> fieldNames)
        {
            provider = inputRecordSet.Provider;
            contract = new RecordSetContract(fieldNames);
            Guid = Guid.NewGuid();
        }

        public Guid Guid { get; set; }

        private RecordSetContract contract;
        public RecordSetContract Contract
        {
            get { return contract; }
            set { contract = value; }
        }

        private IRecordSetTrinketProvider provider;
        /// <summary>
        /// Excluded from XML and JSON, so row data travels through __Data instead.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public IRecordSetTrinketProvider Provider { get { return provider; } }

        public IRecordTrinketReader GetReader()
        {
            return provider.GetReader();
        }

        public int GetCardinality()
        {
            return provider.GetCardinality();
        }

        public override object ToNativeType()
        {
            return "<table data>";
        }

        /// <summary>
        /// Orders by row count first, then row by row through RecordTrinket.CompareTo, and returns
        /// the first non-zero result. A null obj compares as an empty set, so a 3-row set against
        /// null gives 1. Any other type throws InvalidOperationException.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var restPackage = (obj ?? new RecordSetTrinket()) as RecordSetTrinket;
            if (restPackage == null) throw new InvalidOperationException();
            var cardinalityCompare = GetCardinality().CompareTo(restPackage.GetCardinality());
            if (cardinalityCompare != 0) return cardinalityCompare;
            // With equal counts of zero, neither set needs a reader opened.
            if (GetCardinality() == 0 && restPackage.GetCardinality() == 0) return 0;
            var self = GetEnumerator();
            var other = restPackage.GetEnumerator();
            while (self.MoveNext() && other.MoveNext())
            {
                cardinalityCompare = self.Current.CompareTo(other.Current);
                if (cardinalityCompare != 0) return cardinalityCompare;
            }

            // Reached only when every row pair compared equal, so the value is 0.
            return cardinalityCompare;
        }

        /// <summary>
        /// Opens a reader on first MoveNext and builds one record per row, giving contract field i
        /// reader column i. The contract must not list more names than the reader has columns, or
        /// ElementAt throws.
        /// </summary>
        public IEnumerator<RecordTrinket> GetEnumerator() 
        {
            var reader = GetReader();
            while (reader.Read())
            {
                var record = new RecordTrinket();
                for (var i = 0; i < Contract.FieldNames.Count(); i++)
                    record[Contract.FieldNames.ElementAt(i)] = reader.Trinkets.ElementAt(i);
                yield return record;
            }
        }

        /// <summary>
        /// Array-backed provider that can be serialized; serializers see its contents through
        /// __Trinkets.
        /// </summary>
        [Serializable]
        public class SerializableRecordSetTrinketProvider : IRecordSetTrinketProvider, IDisposable
        {
            protected string[] Fields;
            protected TrinketRow[] Rows;

            public SerializableRecordSetTrinketProvider()
            {
            }

            protected virtual void Dispose(bool isDisposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Builds each row by looking up every name of fieldOrder in the dictionary. A missing
            /// key throws KeyNotFoundException, and keys that are not listed are dropped.
            /// </summary>
            public SerializableRecordSetTrinketProvider(List<Dictionary<string, Trinket>> trinkets, IEnumerable<string> fieldOrder)
            {
                Fields = fieldOrder.ToArray();
                if (trinkets.Any())
                    Rows =
                        trinkets
                            .Select(d => new TrinketRow()
                            {
                                Columns = Fields.Select(f => d[f]).ToArray()
                            }).ToArray();
                else
                    Rows = new TrinketRow[0];
            }

            /// <summary>
            /// Row arrays are taken as given, with no check against the field count.
            /// </summary>
            public SerializableRecordSetTrinketProvider(IEnumerable<string> fieldNames, IEnumerable<IEnumerable<Trinket>> rows)
            {
                Fields = fieldNames.ToArray();
                Rows = rows.Select(r => new TrinketRow
                {
                    Columns = r.ToArray(),
                }).ToArray();
            }

            /// <summary>
            /// Copies another provider's rows by reading each field by name, so columns follow the
            /// order of fieldNames. The source reader is disposed once copying ends.
            /// </summary>
            public SerializableRecordSetTrinketProvider(IRecordSetTrinketProvider provider, IEnumerable<string> fieldNames)
            {
                var rows = new List<TrinketRow>();
                Fields = fieldNames.ToArray();
                using (var reader = provider.GetReader())
                    while (reader.Read())
                        rows.Add(new TrinketRow
                            {
                                Columns = fieldNames.Select(f => reader[f]).ToArray()
                            });

                Rows = rows.ToArray();
            }

            public int GetCardinality()
            {
                return Rows.Length;
            }

            /// <summary>
            /// Null Fields or Rows yield an empty reader rather than failing.
            /// </summary>
            public IRecordTrinketReader GetReader()
            {
                return new MemoryRecordTrinketReader(Fields ?? new string[0], Rows ?? new TrinketRow[0]);
            }

            public class TrinketList
            {
                [XmlArray("Trinkets")]
                public List<RecordSetTrinketTrinketEntry> Trinkets { get; set; }
            }

            [Serializable]
            public struct TrinketRow
            {
                public Trinket[] Columns;
            }

            /// <summary>
            /// The getter pairs Fields[i] with Columns[i] in each row, so fields A,B and row (1,2)
            /// give [{A,1},{B,2}]. The setter takes field names only from the first list's keys but
            /// reads values by position from every list, so all lists must share that key order.
            /// Null throws, and an empty list clears fields and rows.
            /// </summary>
            [JsonProperty("Trinkets")]
            [XmlArray("TrinketSets")]
            public List<TrinketList> __Trinkets
            {
                get
                {
                    if (Fields == null)
                        return new List<TrinketList>();
                    var fieldIndexes = Enumerable.Range(0, Fields.Length).ToArray();
                    return Rows
                        .Select(r =>
                                new TrinketList
                                {
                                    Trinkets = fieldIndexes.Select(i => new RecordSetTrinketTrinketEntry
                                    {
                                        Key = Fields[i],
                                        Trinket = r.Columns[i]
                                    }).ToList()
                                }).ToList();
                }
                set
                {
                    if (Equals(value, null)) throw new ArgumentNullException("value");
                    if (value.Any())
                    {
                        Fields = value.First().Trinkets.Select(t => t.Key).ToArray();
                        Rows = value.Select(x =>
                            new TrinketRow()
                            {
                                Columns = x.Trinkets.Select(t => t.Trinket).ToArray()
                            }).ToArray();
                    }
                    else
                    {
                        Fields = new string[0];
                        Rows = new TrinketRow[0];
                    }
                }
            }

        }

        public class RecordSetTrinketTrinketEntry
        {
            public string Key { get; set; }
            public Trinket Trinket { get; set; }
        }

        /// <summary>
        /// The getter reads every row from the current provider into arrays, without field names.
        /// The setter rebuilds an array-backed provider using Contract.FieldNames, so Contract must
        /// already be populated when Data is assigned.
        /// </summary>
        [XmlArray("Data")]
        [JsonProperty("Data")]
        public Trinket[][] __Data
        {
            get
            {
                var result = new List<Trinket[]>();
                using (var reader = provider.GetReader())
                    while (reader.Read())
                        result.Add(reader.Trinkets.ToArray());
                return result.ToArray();
            }
            set
            {
                if (Equals(value, null)) throw new ArgumentNullException("value");
                provider = new SerializableRecordSetTrinketProvider(Contract.FieldNames, value);
            }
        }

        /// <summary>
        /// Before runtime serialization, any provider that is not array-backed is replaced by a
        /// copy built from __Data, so the serialized graph holds only the [Serializable] provider.
        /// </summary>
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            if (!typeof(SerializableRecordSetTrinketProvider).IsAssignableFrom(Provider.GetType()))
                provider = new SerializableRecordSetTrinketProvider(Contract.FieldNames, __Data);
        }

        /// <summary>
        /// Forwards the call to every trinket in every row.
        /// </summary>
        public override void TurnOffBinaryToStringConvertion()
        {
            var reader = GetReader();
            while (reader.Read())
            foreach (var trinket in reader.Trinkets)
                trinket.TurnOffBinaryToStringConvertion();
        }

        /// <summary>
        /// Lets each cell add its binary content to the shared Guid-keyed dictionary.
        /// </summary>
        public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
        {
            var reader = GetReader();
            while (reader.Read())
                foreach (var trinket in reader.Trinkets)
                    trinket.GetBinaryData(binaryData);
        }

        /// <summary>
        /// Lets each cell take its binary content from the Guid-keyed dictionary.
        /// </summary>
        public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
        {
            var reader = GetReader();
            while (reader.Read())
                foreach (var trinket in reader.Trinkets)
                    trinket.SetBinaryData(binaryData);
        }
    }
}
