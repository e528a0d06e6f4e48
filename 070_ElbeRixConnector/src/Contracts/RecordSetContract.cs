using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Connector.Contracts
{
	[Serializable]
	public class RecordSetContract : Contract
	{
		string[] fieldNames;

		public RecordSetContract()
		{
		}

		public RecordSetContract(IEnumerable<string> fieldNames)
		{
			this.fieldNames = fieldNames.ToArray();
		}

		public string[] FieldNames
		{
			get { return fieldNames; }
			set { fieldNames = value; }
		}
		public string EntityName { get; set; }

		public bool Equals(RecordSetContract other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Only the field name sequences count; EntityName is ignored, and a null name array
			// equals only another null name array.
			if (fieldNames == null || other.fieldNames == null)
			{
				return fieldNames == other.fieldNames;
			}
			return
				(fieldNames.Count() == other.fieldNames.Count() || fieldNames.Count() == 0 && other.fieldNames.Count() == 0) &&
				fieldNames.SequenceEqual(other.fieldNames);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// ReSharper disable once NonReadonlyFieldInGetHashCode
				var hashCode = base.GetHashCode();
				// Only the field count enters, since Equals ignores EntityName and separate arrays
				// may hold equal names.
				hashCode = (hashCode * 397) ^ (fieldNames != null ? fieldNames.Length : 0);
				return hashCode;
			}
		}
	}
}
