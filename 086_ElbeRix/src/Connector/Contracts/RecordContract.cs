using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Connector.Contracts
{
	/// <summary>
	/// Represents a list of predefined records to be returned by the enclosing activity.
	/// </summary>
	public class RecordContract : Contract, ICanHaveMultipleResults
	{
		/// <summary>
		/// Fields is set here so Equals and the + operator can read Fields.Count and iterate
		/// without a null check.
		/// </summary>
		public RecordContract()
		{
			Fields = new Dictionary<string, Contract>();
		}

		/// <summary>
		/// Gets an empty (initialised) single record.
		/// </summary>
		public static RecordContract Empty { get { return new RecordContract(); } }

		/// <summary>
		/// An internal list of read record contracts.
		/// </summary>
		public Dictionary<string, Contract> Fields { get; set; }

		/// <summary>
		/// Flag indicating whether these fields represent a collection of records or just a single record.
		/// </summary>
		public bool Multiple { get; set; }

		/// <summary>
		/// Gets or sets the name of the entity which these records relate to.
		/// </summary>
		public string EntityName { get; set; }

		#region Equality overloads

		[System.Obsolete("Use Equals instead")]
		public static bool operator ==(RecordContract c1, RecordContract c2)
		{
			// Two nulls are equal. The casts to object keep these null tests from calling this
			// operator again.
			if (((object)c1 == null) && ((object)c2 == null)) return true;
			return (((object)c1) != null) && c1.Equals(c2);
		}

		[System.Obsolete("Use Equals instead")]
		public static bool operator !=(RecordContract c1, RecordContract c2)
		{
			return !(c1 == c2);
		}

		public bool Equals(RecordContract other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			// Records that differ in Multiple are never equal. EntityName takes no part in the
			// comparison.
			if (!other.Multiple.Equals(Multiple)) return false;
			if (Fields.Count != other.Fields.Count) return (Fields.Count != 0 && other.Fields.Count != 0)
											? new List<string>(Fields.Keys).OrderBy(k => k).Equals(new List<string>(other.Fields.Keys).OrderBy(k => k))
											: false;

			return Fields.All(f => other.Fields.ContainsKey(f.Key) && object.Equals(f.Value, other.Fields[f.Key]));
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return Equals(obj as RecordContract);
		}

		public override int GetHashCode()
		{
			// Unchecked lets the multiply wrap instead of throwing in a checked build.
			unchecked
			{
				int result = base.GetHashCode();
				result = (result * 397) ^ Fields.Count;
				result = (result * 397) ^ Multiple.GetHashCode();
				return result;
			}
		}
		#endregion

		/// <summary>
		/// This combines two existing record contracts ie. collects as many of the fields in these two
		/// contracts as possible, additively. 
		/// </summary>
		/// <param name="c2">The new RecordContract to union with c1.</param>
		/// <returns>A new instance that all fields from both records. This never fails.</returns>
		public static RecordContract operator +(RecordContract c1, RecordContract c2)
		{
			// Don't bother trying to merge null records
			if (ReferenceEquals(c1, null)) return c2;
			// A null operand returns the other operand itself, not a copy, so the result may be
			// one of the inputs.
			if (ReferenceEquals(c2, null)) return c1;

			// c1's fields are copied first so c1 is left unchanged. On a key clash c2's value
			// wins, unless both values are record contracts, which are merged recursively.
			var union = c1.Fields.ToDictionary(f => f.Key, f => f.Value);
			foreach (var kvp in c2.Fields)
			{
				if (union.ContainsKey(kvp.Key))
				{
					if ((union[kvp.Key] is RecordContract) && (kvp.Value is RecordContract))
						union[kvp.Key] = (Contract)((RecordContract)union[kvp.Key] + (RecordContract)kvp.Value);
					else
						union[kvp.Key] = kvp.Value;
				}
				else
					union.Add(kvp.Key, kvp.Value);
			}

			// The result takes Multiple from c1 only, and EntityName stays null.
			return new RecordContract { Fields = union, Multiple = c1.Multiple };
		}

		/// <summary>
		/// Keeps only keys present in both records. For values that are not both record contracts,
		/// this instance's value is kept. Nested record contracts are unioned recursively, and this
		/// throws when the two nested records' Multiple flags differ.
		/// </summary>
		public RecordContract Union(RecordContract other)
		{
			var union = new Dictionary<string, Contract>();

			foreach (var kvp in Fields.Where(f => other.Fields.ContainsKey(f.Key)))
			{
				if ((kvp.Value is RecordContract) && (other.Fields[kvp.Key] is RecordContract))
				{
					if (((RecordContract)kvp.Value).Multiple != ((RecordContract)other.Fields[kvp.Key]).Multiple)
						throw new System.Exception("Unable to union recordcontracts since one is multiple records but not the other");

					union.Add(kvp.Key, (Contract)((RecordContract)kvp.Value).Union((RecordContract)other.Fields[kvp.Key]));
				}
				else
					union.Add(kvp.Key, kvp.Value);
			}

			return new RecordContract { Fields = union, Multiple = Multiple };
		}
	}
}
