/*
 * Holds a string-keyed map of Trinket values and acts as one record trinket. Constructors copy
 * their input and drop null values. Add and the string indexer setter reject a value that already
 * contains this record somewhere in its nested records, which Flatten finds by walking them.
 * Serialization goes through the __Trinkets array of key/value entries named "Trinkets". Equality,
 * hashing and comparison work on the map's entries, and native conversion and binary-data calls
 * are passed down to every value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElbeRix.Connector.Data
{
	[Serializable, JsonObject(MemberSerialization.OptIn)]
	public class RecordTrinket : Trinket
	{
		#region xmlserialization hacks

		/// <summary>
		/// The getter builds new entry objects on each read. The setter rebuilds the map from the
		/// array: it throws on a null array, and ToDictionary throws on a duplicate or null key.
		/// Unlike the constructors, it keeps entries whose Value is null.
		/// </summary>
		[JsonProperty("Trinkets")]
		[XmlArray("Trinkets")]
		[XmlArrayItem("KeyValuePairOfStringTrinket", typeof(DictionaryEntry))]
		public DictionaryEntry[] __Trinkets
		{
			get
			{
				return this.dictionary.Select(x => new DictionaryEntry { Key = x.Key, Value = x.Value }).ToArray();
			}
			set
			{
			    if (value == null)
			    {
			        throw new ArgumentNullException("value");
			    }
			    this.dictionary = value.ToDictionary(x => x.Key, x => x.Value);
			}
		}
		
		[Serializable]
		public class DictionaryEntry
		{
			public string Key { get; set; }
			public Trinket Value { get; set; }
		}

		#endregion

		/// <summary>
		/// Not a JsonProperty, so the opt-in JSON setting skips it, and XmlIgnore keeps it out of
		/// XML; no member here reads it.
		/// </summary>
		[Obsolete]
		[XmlIgnore]
		public string EntityName { get; set; }

        /// <summary>
        /// Obsolete with error set to true, so any call site fails to compile.
        /// </summary>
        [Obsolete("Use RecordTrinket.Keys.", true)]
        [XmlIgnore]
        public IEnumerable<string> FieldNames { get { return this.dictionary.Keys; } }

        /// <summary>
        /// Backing map for every member below.
        /// </summary>
        Dictionary<string, Trinket> dictionary = new Dictionary<string, Trinket>();
        [XmlIgnore]
		public Dictionary<string, Trinket> Dictionary { get { return this.dictionary; } set { this.dictionary = value ?? new Dictionary<string, Trinket>(); } }

		/// <summary>
		/// Yields the given trinket, then every value reachable through nested RecordTrinkets,
		/// depth first; a null yields nothing. It does not look inside other trinket types, so the
		/// self-reference checks follow only record nesting.
		/// </summary>
		static IEnumerable<Trinket> Flatten(Trinket trinket)
		{
			if (trinket != null)
			{
				yield return trinket;
			}
			if (trinket is RecordTrinket)
			{
				foreach (var kvp in (trinket as RecordTrinket))
				{
				    foreach (var t in Flatten(kvp.Value))
					{
						yield return t;
					}
				}
			}
		}

		public RecordTrinket()
		{
		}

		public RecordTrinket(System.Collections.IDictionary dictionary)
		{
		    if (dictionary == null)
		    {
		        throw new ArgumentNullException("dictionary");
		    }
		    
				// Keys must be strings or Cast throws. Entries with a null value are skipped,
				// Trinket values are kept as they are, and anything else goes through
				// FromNativeType. For example, {"a": 5, "b": null} keeps only "a", converted from
				// 5.
				this.dictionary = dictionary.Keys.Cast<string>().Where(key => dictionary[key] != null).ToDictionary
					(
					key => key, 
					key => (dictionary[key] is Trinket) ? dictionary[key]  as Trinket : FromNativeType(dictionary[key])
					);
		}

		[Obsolete("Use constructor instead.")]
		public static RecordTrinket FromIDictionary(System.Collections.IDictionary dict)
		{
			return new RecordTrinket(dict);
		}

		public RecordTrinket(IEnumerable<KeyValuePair<string, Trinket>> dictionary)
		{

		    if (dictionary == null)
		    {
		        throw new ArgumentNullException("dictionary");
		    }
		    

		    // Drops pairs whose value is null; a repeated key makes ToDictionary throw
		    // ArgumentException.
		    this.dictionary = dictionary.Where(x => x.Value != null).ToDictionary(
		        x => x.Key,
		        x => x.Value
			);
		}
		
		[Obsolete("Use constructor instead.")]
		public static RecordTrinket FromIDictionary(IDictionary<string, Trinket> dict)
		{
			return new RecordTrinket(dict);
		}

        public RecordTrinket(Dictionary<string, Trinket> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            
            // Copies the caller's dictionary without its null values, so later changes to that
            // dictionary do not reach this record.
            this.dictionary = dictionary.Where(_=>_.Value != null).ToDictionary(x => x.Key, x => x.Value);
        }

        [Obsolete("Never used, can be removed?", true)]
        public IEnumerable<Trinket> Flatten()
		{
			return Flatten(this);
		}

		public void Add(string key, Trinket value)
		{
            // Finding this exact instance, by reference, among value and its nested records means
            // the add would make the record contain itself. For example, if b holds a, then
            // a.Add("x", b) throws. A null value passes the check, and Dictionary.Add still throws
            // for a key already present.
            if (Flatten(value).Any(x => object.ReferenceEquals(x, this)))
			{
				throw new ArgumentException("Cannot add trinket to itself.");
			}
			
			this.dictionary.Add(key, value);
		}

		[Obsolete("Never used, can be removed?", true)]
		public void Add(KeyValuePair<string, Trinket> item)
		{
            if (Flatten(item.Value).Any(x => object.Equals(x, this)))
			{
				throw new ArgumentException("Cannot add trinket to itself.");
			}
			
			Add(item.Key, item.Value);
		}

		public bool ContainsKey(string key)
		{
			return this.dictionary.ContainsKey(key);
		}

		[XmlIgnore]
		public ICollection<string> Keys
		{
			get
			{
				return this.dictionary.Keys;
			}
		}
		
		[XmlIgnore]
		public ICollection<Trinket> Values
		{
			get
			{
				return this.dictionary.Values;
			}
		}

		[Obsolete("Never used, can be removed?", true)]
		public bool Remove(string key)
		{
			return this.dictionary.Remove(key);
		}

		[Obsolete("Never used, can be removed?", true)]
		public bool TryGetValue(string key, out Trinket value)
		{
			return this.dictionary.TryGetValue(key, out value);
		}

		public Trinket this[string key]
		{
			get
			{
				// Turns a missing key into a TrinketNotFoundException that carries the key; a null
				// key still throws ArgumentNullException from the dictionary.
				try
				{
					return this.dictionary[key];
				}
				catch (KeyNotFoundException)
				{
					throw new TrinketNotFoundException(key);
				}
			}
			set
			{
				// Runs the same self-reference check as Add, but overwrites an existing key
				// instead of throwing.
				if (Flatten(value).Any(x => object.ReferenceEquals(x, this)))
				{
				    throw new ArgumentException("Cannot add trinket to itself.");
				}
				
				this.dictionary[key] = value;
			}
		}

		/// <summary>
		/// Selects by position in the dictionary's enumeration order. An index at or beyond Count
		/// makes First throw InvalidOperationException, and a negative index acts as 0 because Skip
		/// ignores it. The setter replaces that key's value without the self-reference check.
		/// </summary>
		public Trinket this[int index]
		{
			get
			{
				return dictionary[dictionary.Keys.Skip(index).First()];
			}
			
			set
			{
				dictionary[dictionary.Keys.Skip(index).First()] = value;
			}
		}

		[Obsolete("Never used, can be removed?", true)]
		public void Clear()
		{
			this.dictionary.Clear();
		}

		/// <summary>
		/// True only when the key exists and its value is equal under the default comparer for
		/// Trinket.
		/// </summary>
		public bool Contains(KeyValuePair<string, Trinket> item)
		{
			return this.dictionary.Contains(item);
		}

		[Obsolete("Never used (and isn't implemented), can be removed?", true)]
		public void CopyTo(KeyValuePair<string, Trinket>[] array, int arrayIndex)
		{
		    throw new NotSupportedException();
		}

		public int Count
		{
			get
			{
				return this.dictionary.Count;
			}
		}

		[Obsolete("Never used, can be removed?", true)]
		public bool Remove(KeyValuePair<string, Trinket> item)
		{
			return Contains(item) && this.dictionary.Remove(item.Key);
		}

		public IEnumerator<KeyValuePair<string, Trinket>> GetEnumerator()
		{
			return this.dictionary.GetEnumerator();
		}

		public override bool Equals(Object obj)
		{
			RecordTrinket other = obj as RecordTrinket;
			// Compares key/value pairs in each map's enumeration order, each pair by its key's and
			// value's Equals; null or any non-RecordTrinket is unequal.
			return (other != null)
				&& (this.dictionary.SequenceEqual(other.dictionary));
		}

		public override int GetHashCode()
		{
		    // XORs the hash codes of at most the first 32 key/value pairs in enumeration order; an
		    // empty record hashes to 0.
		    return (this.dictionary == null) ? base.GetHashCode() : this.dictionary.Take(Math.Min(this.dictionary.Count(), 32)).Aggregate(0,(x, y) => x ^ y.GetHashCode());
		}

		public override object ToNativeType()
		{
			// Builds a Dictionary<string, object> that maps each key to its value's native form,
			// so {"a": StringTrinket("x")} becomes {"a": "x"}.
			return Enumerable.ToDictionary(Enumerable.Select(dictionary, (x) => x.Key), (x) => x, (x) => this.dictionary[x].ToNativeType());
		}

		#region IComparable Members

		public override int CompareTo(object obj)
		{
			// A null argument counts as an empty record; any other non-RecordTrinket throws
			// InvalidOperationException.
			var other = (obj ?? new RecordTrinket()) as RecordTrinket;
			
			if (other == null)
			{
				throw new InvalidOperationException();
			}


			// Records order first by field count; with equal counts and differing keys, the record
			// holding the ordinally smallest key that the other lacks sorts first.
			var comparisonValue = this.dictionary.Count.CompareTo(other.dictionary.Count);
			if (comparisonValue != 0)
			{
				return comparisonValue;
			}

			var thisOnlyKey = this.dictionary.Keys.Except(other.dictionary.Keys).OrderBy(k => k, StringComparer.Ordinal).FirstOrDefault();
			if (thisOnlyKey != null)
			{
				// With equal counts, if this record has a key the other lacks, the other also has
				// a key missing here, so First cannot fail. For example, {a, c} against {b, c}
				// compares "a" with "b" and returns a negative number.
				return string.CompareOrdinal(thisOnlyKey, other.dictionary.Keys.Except(this.dictionary.Keys).OrderBy(k => k, StringComparer.Ordinal).First());
			}

			Trinket otherTrinket;
			// Both key sets are equal by this point, so values are compared key by key in this
			// map's enumeration order and the first nonzero result is returned; two empty records
			// give 0.
			foreach (var thisKvp in this.dictionary)
			{
				if (!other.dictionary.TryGetValue(thisKvp.Key, out otherTrinket))
				{
					return -1;
				}

				comparisonValue = thisKvp.Value.CompareTo(otherTrinket);
				if (comparisonValue != 0)
				{
					return comparisonValue;
				}
			}
			
			return comparisonValue;
		}
		
		#endregion
		public override void TurnOffBinaryToStringConvertion()
		{
			foreach (var trinket in this.Dictionary.Values)
			{
				trinket.TurnOffBinaryToStringConvertion();
			}
		}

		/// <summary>
		/// Passes the same binaryData dictionary to each value in turn.
		/// </summary>
		public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			foreach (var trinket in this.Dictionary.Values)
			{
				trinket.GetBinaryData(binaryData);
			}
		}

		public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			foreach (var trinket in this.Dictionary.Values)
			{
				trinket.SetBinaryData(binaryData);
			}
		}
	}
}
