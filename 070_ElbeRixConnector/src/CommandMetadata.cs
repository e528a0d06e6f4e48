/*
 * Holds a command's input and output contracts plus extra output field names, and gives the holder
 * value equality and a hash built from all three.
 */
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Connector
{
	public class CommandMetadata
	{
		public Contract Input { get; set; }
		public Contract Output { get; set; }
		public string[] AdditionalOutputFields { get; set; }

		protected bool Equals(CommandMetadata other)
		{
			// The two-argument Equals is object.Equals, so two nulls match and arrays compare by
			// reference: separate arrays holding the same names are unequal.
			return Equals(Input, other.Input) && Equals(Output, other.Output) &&
			       Equals(AdditionalOutputFields, other.AdditionalOutputFields);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = Input != null ? Input.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ (Output != null ? Output.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (AdditionalOutputFields != null ? AdditionalOutputFields.GetHashCode() : 0);
				return hashCode;
			}
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((CommandMetadata)obj);
		}
	}
}
