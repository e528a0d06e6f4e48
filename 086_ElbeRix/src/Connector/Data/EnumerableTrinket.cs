/*
 * Holds an ordered sequence of trinkets as one trinket. The constructor copies its input into a
 * list, while the obsolete Items setter and the __Trinkets setter used by XML and JSON store the
 * given collection itself. Conversion, equality, hashing and comparison work element by element.
 * The three binary-data methods forward to every element, so binary content nested in the sequence
 * joins the same out-of-band transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public class EnumerableTrinket : Trinket
	{
		private IEnumerable<Trinket> trinkets;

		public EnumerableTrinket()
		{
			trinkets = new List<Trinket>();
		}

		public EnumerableTrinket(IEnumerable<Trinket> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			trinkets = items.ToList();
		}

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

		public override object ToNativeType()
		{
			// Recursive: nested enumerable trinkets become nested object arrays.
			return trinkets.Select(t => t.ToNativeType()).ToArray();
		}

		public override bool Equals(object obj)
		{
			var i = obj as EnumerableTrinket;
			return i != null && trinkets.SequenceEqual(i.trinkets);
		}

		public override int GetHashCode()
		{
			// XORs the hashes of at most the first 32 elements, so sequences equal under
			// SequenceEqual give equal hashes.
			return trinkets == null
				? base.GetHashCode()
				: trinkets.Take(Math.Min(trinkets.Count(), 32)).Aggregate(0, (x, y) => x ^ y.GetHashCode());
		}

		public List<Trinket> ToList()
		{
			// Returns a new list on each call; changing it leaves this trinket unchanged.
			return trinkets.ToList();
		}

		public override int CompareTo(object obj)
		{
			if (obj is EnumerableTrinket)
			{
				return CompareTo(trinkets, ((EnumerableTrinket)obj).trinkets);
			}
			if (obj is IEnumerable<Trinket>)
			{
				return CompareTo(trinkets, obj as IEnumerable<Trinket>);
			}
			// Null compares like an empty sequence.
			return obj == null ? CompareTo(new EnumerableTrinket()) : base.CompareTo(obj);
		}

		public IEnumerator<Trinket> GetEnumerator()
		{
			return trinkets.GetEnumerator();
		}

		[XmlArray("Trinkets")]
		[JsonProperty("Trinkets")]
		public Trinket[] __Trinkets
		{
			get
			{
				return trinkets.ToArray();
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				trinkets = value;
			}
		}

		public override void TurnOffBinaryToStringConvertion()
		{
			foreach (Trinket trinket in trinkets)
			{
				trinket.TurnOffBinaryToStringConvertion();
			}
		}

		public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			foreach (Trinket trinket in trinkets)
			{
				trinket.GetBinaryData(binaryData);
			}
		}

		public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			foreach (Trinket trinket in trinkets)
			{
				trinket.SetBinaryData(binaryData);
			}
		}
	}
}
