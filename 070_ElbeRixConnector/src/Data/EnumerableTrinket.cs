/*
 * Holds an ordered sequence of Trinket values and treats it as one trinket. Under the opt-in JSON
 * setting and XML serialization, the items travel only through the __Trinkets array, named
 * "Trinkets". Equality compares items pairwise in order, and comparison hands off to a
 * two-sequence CompareTo overload. Native conversion, binary-to-string switching and binary data
 * extraction or restoration are each passed down to every item in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElbeRix.Connector.Data
{
    [Serializable, JsonObject(MemberSerialization.OptIn)]
    public class EnumerableTrinket : Trinket
    {
        [XmlIgnore]
        [Obsolete("Use this.GetEnumerator.")]
        public IEnumerable<Trinket> Items
        {
            get
            {
                return trinkets;
            }
            set
            {
                trinkets = value;
            }
        }

        private IEnumerable<Trinket> trinkets;

        /// <summary>
        /// Starts with an empty list, so a new instance has no null sequence.
        /// </summary>
        public EnumerableTrinket()
        {
            this.trinkets = new List<Trinket>();
        }

        public EnumerableTrinket(IEnumerable<Trinket> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            // Copies the items into a new list, so later changes to the caller's collection, or
            // re-running a lazy query, do not alter this trinket.
            this.trinkets = items.ToList();
        }

        public override object ToNativeType()
        {
            // Returns an object[] that holds each item's native value in the same order.
            return this.trinkets.Select(t => t.ToNativeType()).ToArray();
        }
            
        public override bool Equals(object obj)
        {
            EnumerableTrinket other = obj as EnumerableTrinket;
            // Items are compared pairwise in order with their own Equals; null or any
            // non-EnumerableTrinket is unequal.
            return null != other && trinkets.SequenceEqual(other.trinkets);
        }

        public override int GetHashCode()
        {
            // XORs the hashes of at most the first 32 items, since Take(Math.Min(n, 32)) acts like
            // Take(32). Item hashes 5 and 3 give 5 ^ 3 = 6, and an empty sequence gives 0. XOR
            // ignores order, so reordered items hash the same.
            return (null == this.trinkets) ? base.GetHashCode() : this.trinkets.Take(Math.Min(this.trinkets.Count(), 32)).Aggregate(0, (x, y) => x ^ y.GetHashCode());
        }

        /// <summary>
        /// Returns a new list on each call, and changes to it do not reach this trinket.
        /// </summary>
        public List<Trinket> ToList()
        {
            return this.trinkets.ToList();
        }

        public override int CompareTo(object obj)
        {
            // A null argument compares against a new empty EnumerableTrinket, a bare
            // IEnumerable<Trinket> is compared directly, and any other type falls to the base
            // comparison.
            if (obj is EnumerableTrinket)
                return CompareTo(this.trinkets, (obj as EnumerableTrinket).trinkets);
            else if (obj is IEnumerable<Trinket>)
                return CompareTo(this.trinkets, obj as IEnumerable<Trinket>);
            else if (obj == null)
                return CompareTo(new EnumerableTrinket());
            else
                return base.CompareTo(obj);
        }

        /// <summary>
        /// A public GetEnumerator lets foreach iterate the items directly.
        /// </summary>
        public IEnumerator<Trinket> GetEnumerator()
        {
            return this.trinkets.GetEnumerator();
        }
		#region xmlserialization hacks

		/// <summary>
		/// Serialization view of the items. The getter builds a new array on each read, and the
		/// setter stores the given array itself but rejects null, so the sequence is never null
		/// after deserialization.
		/// </summary>
		[XmlArray("Trinkets")]
        [JsonProperty("Trinkets")]
		public Trinket[] __Trinkets
		{
			get
			{
                return this.trinkets.ToArray();
			}
			set
			{
			    if (value == null)
			    {
			        throw new ArgumentNullException("value");
			    }
			    this.trinkets = value;
			}
		}
		#endregion
		public override void TurnOffBinaryToStringConvertion()
		{
			foreach (var trinket in this.trinkets)
			{
				trinket.TurnOffBinaryToStringConvertion();
			}
		}

		/// <summary>
		/// Passes the same binaryData dictionary to each item in sequence order.
		/// </summary>
		public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			foreach (var trinket in this.trinkets)
			{
				trinket.GetBinaryData(binaryData);
			}
		}

		public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			foreach (var trinket in this.trinkets)
			{
				trinket.SetBinaryData(binaryData);
			}
		}
	}
}
