/*
 * Represents a record as a trinket: a string-keyed dictionary of child trinkets, which may
 * themselves be records. The constructors copy their input and drop null values. Add and the
 * string indexer first walk the value's nested records with Flatten and reject any value that
 * contains this record. Equals compares entries in enumeration order, while CompareTo orders
 * records by entry count, then keys, then values. For XML and JSON, the entries travel as the
 * __Trinkets array of DictionaryEntry, and the binary-data methods forward to every value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;


namespace ElbeRix.Connector.Data
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class RecordTrinket : Trinket
    {
        public RecordTrinket() { }

        /// <summary>
        /// Keys are cast to string, so a non-string key throws InvalidCastException. Values that
        /// are not already trinkets are converted through Trinket.FromNativeType.
        /// </summary>
        public RecordTrinket(IDictionary dictionary)
        {
            // skip null values, and convert value to Trinket if needed
            if (!Object.Equals(dictionary, null))
                this.dictionary = dictionary.Keys.Cast<string>()
                    .Where(key => (dictionary[key] != null))
                    .ToDictionary(key => key, key => dictionary[key] is Trinket ? (dictionary[key] as Trinket) : ElbeRix.Connector.Data.Trinket.FromNativeType(dictionary[key]));
            else
                throw new ArgumentNullException("dictionary");
        }

        /// <summary>
        /// Duplicate keys in the sequence throw from ToDictionary.
        /// </summary>
        public RecordTrinket(IEnumerable<KeyValuePair<string, Trinket>> dictionary)
        {
            // skip null values
            if (!Object.Equals(dictionary, null))
                this.dictionary = dictionary
                    .Where(x => x.Value != null)
                    .ToDictionary(x => x.Key, x => x.Value);
            else
                throw new ArgumentNullException("dictionary");
        }

        /// <summary>
        /// Copies into a new dictionary, so later changes to the argument do not reach this record.
        /// The trinket objects themselves are shared.
        /// </summary>
        public RecordTrinket(Dictionary<string, Trinket> dictionary)
        {
            // skip null values
            if (!Object.Equals(dictionary, null))
                this.dictionary = dictionary
                    .Where(x => x.Value != null)
                    .ToDictionary(x => x.Key, x => x.Value);
            else
                throw new ArgumentNullException("dictionary");
        }

        /// <summary>
        /// Yields the trinket, then recurses into every value if it is a record. Record sets are
        /// not entered. Example: R holding {a: S}, where S holds {b: T}, yields R, S, T.
        /// </summary>
        private static IEnumerable<Trinket> Flatten(Trinket trinket)
        {
            if (trinket == null)
                yield break;

            yield return trinket;

            if (trinket is RecordTrinket)
                foreach (KeyValuePair<string, Trinket> value in trinket as RecordTrinket)
                    foreach (Trinket flat in Flatten(value.Value))
                        yield return flat;
        }

        #region OBSOLETE DEBT: IDictionary dictionary constructors
        // OBSOLETE: Use constructor above instead.
        [Obsolete("Use constructor instead.")]
        public static RecordTrinket FromIDictionary(IDictionary dict) { return new RecordTrinket(dict); }
        [Obsolete("Use constructor instead.")]
        public static RecordTrinket FromIDictionary(IDictionary<string, Trinket> dict) { return new RecordTrinket(dict); }
        #endregion

        #region Dictionary members
        public int Count { get { return dictionary.Count; } }

        [XmlIgnore]
        [Obsolete]
        public string EntityName { get; set; } 
        [Obsolete("Use RecordTrinket.Keys.", true)] 
        [XmlIgnore]
        public IEnumerable<string> FieldNames { get { return dictionary.Keys; } }

        [Obsolete("Never used, can be removed?", true)]
        public IEnumerable<Trinket> Flatten() { return Flatten(this); }

        /// <summary>
        /// Exposes the live backing dictionary. Assigning null stores an empty dictionary instead.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, Trinket> Dictionary
        {
            get { return dictionary; }
            set { dictionary = value ?? new Dictionary<string, Trinket>(); }
        }
        Dictionary<string, Trinket> dictionary = new Dictionary<string, Trinket>();

        /// <summary>
        /// Throws ArgumentException when value is this record or holds it at any depth. A duplicate
        /// key throws from Dictionary.Add. A null value yields nothing from Flatten and is stored.
        /// </summary>
        public void Add(string key, Trinket value)
        {
            // can't add a trinket to itself
            if (Flatten(value).Any(x => Object.ReferenceEquals(x, this)))
                throw new ArgumentException("Cannot add trinket to itself.");
            dictionary.Add(key, value);
        }

        [Obsolete("Never used, can be removed?", true)]
        public void Add(KeyValuePair<string, Trinket> item)
        {
            // can't add a trinket to itself
            if (Flatten(item.Value).Any(x => Object.Equals(x, this)))
                throw new ArgumentException("Cannot add trinket to itself.");
            this.Add(item.Key, item.Value);
        }

        public bool ContainsKey(string key) { return dictionary.ContainsKey(key); }

        [XmlIgnore]
        public ICollection<string> Keys { get { return dictionary.Keys; } }

        [XmlIgnore]
        public ICollection<Trinket> Values { get { return dictionary.Values; } }

        [Obsolete("Never used, can be removed?", true)]
        public bool Remove(string key) { return dictionary.Remove(key); }

        [Obsolete("Never used, can be removed?", true)]
        public bool TryGetValue(string key, out Trinket value) { return dictionary.TryGetValue(key, out value); }

        /// <summary>
        /// A missing key is reported as TrinketNotFoundException carrying the key. The setter
        /// overwrites an existing key or adds a new one.
        /// </summary>
        public Trinket this[string key]
        {
            get { try { return dictionary[key]; } catch (KeyNotFoundException) { throw new TrinketNotFoundException(key); } }
            set
            {
                // Only this record itself is rejected, not a value that equals it by content.
                if (Flatten(value).Any(x => Object.ReferenceEquals(x, this)))
                    throw new ArgumentException("Cannot add trinket to itself.");
                dictionary[key] = value;
            }
        }

        /// <summary>
        /// Position follows the dictionary's key enumeration order. An index at or past Count
        /// throws InvalidOperationException from First.
        /// </summary>
        public Trinket this[int index]
        {
            get { return dictionary[dictionary.Keys.Skip(index).First()]; }
            set { dictionary[dictionary.Keys.Skip(index).First()] = value; }
        }

        [Obsolete("Never used, can be removed?", true)]
        public void Clear() {dictionary.Clear();}

        public bool Contains(KeyValuePair<string, Trinket> item) { return dictionary.Contains(item); }

        [Obsolete("Never used (and isn't implemented), can be removed?", true)]
        public void CopyTo(KeyValuePair<string, Trinket>[] array, int arrayIndex) { throw new NotSupportedException(); }

        [Obsolete("Never used, can be removed?", true)]
        public bool Remove(KeyValuePair<string, Trinket> item)
        {
            return Contains(item) && dictionary.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<string, Trinket>> GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        /// <summary>
        /// Equal when both dictionaries yield the same key/value pairs in the same enumeration
        /// order, with each Trinket compared through its Equals. So the same entries inserted in a
        /// different order may compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            RecordTrinket rt = obj as RecordTrinket;
            return (rt != null) && dictionary.SequenceEqual(rt.dictionary);
        }

        public override int GetHashCode()
        {
            if (dictionary == null)
                return base.GetHashCode();

            // XORs the hash codes of at most the first 32 entries. Records that differ only beyond
            // those entries share a hash.
            return dictionary.Take(Math.Min(dictionary.Count(), 32)).Aggregate(0, (x, y) => x ^ y.GetHashCode());
        }

        public override object ToNativeType()
        {
            // Converts recursively: each value becomes its native form, and nested records become
            // dictionaries.
            return dictionary.ToDictionary(x => x.Key, x => x.Value.ToNativeType());
        }

        #endregion

        /// <summary>
        /// Like RecordSetTrinket, null counts as an empty record and another type throws. Order is
        /// by entry count first, then by keys, then by values in this record's key order.
        /// </summary>
        public override int CompareTo(object obj)
        {
            // will throw an exception if obj is not expected type
            RecordTrinket value = (obj ?? new RecordTrinket()) as RecordTrinket;
            // Reached only for a non-null object of another type.
            if (value == null)
                throw new InvalidOperationException();

            // we return from the foreach loop below when differences are found
            int result;

            // compare number of elements, if there's a difference we're done
            result = this.dictionary.Count.CompareTo(value.dictionary.Count);
            if (result != 0)
                return result;

            // with differing keys, the record holding the ordinally smallest key the other lacks sorts first
            var thisOnlyKey = this.dictionary.Keys.Except(value.dictionary.Keys).OrderBy(k => k, StringComparer.Ordinal).FirstOrDefault();
            // Counts are equal here, so a key this record lacks implies the other has one too, and
            // First cannot run empty. Example: {a, c} against {a, b} compares c with b ordinally
            // and returns a positive value.
            if (thisOnlyKey != null)
                return string.CompareOrdinal(thisOnlyKey, value.dictionary.Keys.Except(this.dictionary.Keys).OrderBy(k => k, StringComparer.Ordinal).First());

            // compare that all the keys exist in both, and that values are same; if not, we're done
            foreach (var kvp in this.dictionary)
            {
                Trinket t;
                // After the key check both records have the same key set, so this lookup finds
                // every key.
                if (!value.dictionary.TryGetValue(kvp.Key, out t))
                    return -1;
                // Values are compared with their own CompareTo, in this record's enumeration
                // order.
                result = kvp.Value.CompareTo(t);
                if (result != 0)
                    return result;
            }

            // if we're here, all values compared equal
            return result;
        }

        /// <summary>
        /// Serializer view of the entries. The setter replaces the dictionary wholesale, keeps null
        /// values, and throws on duplicate keys.
        /// </summary>
        [XmlArray("Trinkets")]
        [XmlArrayItem("KeyValuePairOfStringTrinket", Type = typeof(DictionaryEntry))]
        [JsonProperty("Trinkets")]
        public DictionaryEntry[] __Trinkets
        {
            get
            {
                return this.dictionary.Select(x => new DictionaryEntry { Key = x.Key, Value = x.Value }).ToArray();
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                // Copy the Dictionary into our own elements.
                this.dictionary = value.ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Inside this class, the name DictionaryEntry resolves to this nested type rather than to
        /// System.Collections.DictionaryEntry.
        /// </summary>
        [Serializable]
        public class DictionaryEntry
        {
            public string Key { get; set; }
            public Trinket Value { get; set; }
        }

        /// <summary>
        /// Forwards to every direct value. Nested records forward again, so the whole tree is
        /// reached.
        /// </summary>
        public override void TurnOffBinaryToStringConvertion()
        {
            foreach (Trinket b in dictionary.Values)
            {
                b.TurnOffBinaryToStringConvertion();
            }
        }

        /// <summary>
        /// Each value adds its binary payloads to the shared map.
        /// </summary>
        public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
        {
            foreach (Trinket b in dictionary.Values)
            {
                b.GetBinaryData(binaryData);
            }
        }

        /// <summary>
        /// Each value reads its binary payload back from the map that GetBinaryData filled.
        /// </summary>
        public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
        {
            foreach (Trinket b in dictionary.Values)
            {
                b.SetBinaryData(binaryData);
            }
        }
    }
}
