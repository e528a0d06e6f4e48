/*
 * Describes a record set by an ordered array of field names plus an entity name, with its own
 * equality over the names array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Convert = System.Convert;

namespace ElbeRix.Connector.Contracts
{
	[Serializable]
	public class RecordSetContract : Contract
	{
		private string[] fieldNames;

		/// <summary>
		/// ToArray copies the given names, so later changes to the source sequence do not reach
		/// this contract; a null sequence throws.
		/// </summary>
		public RecordSetContract(IEnumerable<string> fieldNames)
		{
			this.fieldNames = fieldNames.ToArray();
		}

		public RecordSetContract() { }

		public string[] FieldNames { get { return fieldNames; } set { fieldNames = value; } }

		public string EntityName { get; set; }

		public bool Equals(RecordSetContract other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			// Needs the same names in the same order; a null array equals only another null array.
			// EntityName is not compared.
			if (fieldNames == null || other.fieldNames == null) return fieldNames == other.fieldNames;
			return (fieldNames.Count() == other.fieldNames.Count() || (fieldNames.Count() == 0 && other.fieldNames.Count() == 0))
			       && fieldNames.SequenceEqual(other.fieldNames);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = base.GetHashCode();
				// Only the array length is mixed in, so the same names in any order contribute the
				// same value here.
				result = (result * 397) ^ (fieldNames != null ? fieldNames.Length : 0);
				return result;
			}
		}
	}
}
