/*
 * Wraps a single string as a trinket and treats a null Value as empty for ToString and native
 * conversion. Comparison reads both sides through ToString and tries, in order, a numeric
 * comparison, a date comparison and a plain string comparison.
 */
using System;

namespace ElbeRix.Connector.Data
{
	[Serializable]
    public class StringTrinket : SimpleTrinket
    {
        public string Value { get; set; }

        /// <summary>
        /// Leaves Value null; the property setter also accepts null, while the string constructor
        /// rejects it.
        /// </summary>
        public StringTrinket() { }

        public StringTrinket(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            Value = value;
        }

        public override bool Equals(Object obj)
        {
            StringTrinket other = obj as StringTrinket;
            // Uses string ==, an ordinal comparison, so case matters and two null Values are
            // equal.
            return null != other && Value == other.Value;
        }

        public override int GetHashCode()
        {
            return (null == Value) ? base.GetHashCode() : Value.GetHashCode();
        }

        public override object ToNativeType()
        {
            return Value ?? String.Empty;
        }

		public override int CompareTo(Object obj)
		{
		    var thisString = ToString();
            // A null argument compares as an empty string; any other object, trinket or not, is
            // compared through its own ToString.
            var otherString = (obj ?? new StringTrinket()).ToString();

		    NumericTrinket thisNumeric;
		    NumericTrinket otherNumeric;
            // Empty strings skip the numeric attempt. When both sides parse, "10" against "9"
            // compares 10 with 9 and returns positive, where a string comparison would put "10"
            // first.
            if (!String.IsNullOrEmpty(thisString)
                && !String.IsNullOrEmpty(otherString)
                && NumericTrinket.TryParse(thisString, out thisNumeric)
                && NumericTrinket.TryParse(otherString, out otherNumeric))
            {
                // _are_ both strings, doesn't necessarily mean we should be comparing them
                // as strings.
                return thisNumeric.CompareTo(otherNumeric);
            }


	        DateTime thisDateTime;
	        DateTime otherDateTime;
	        // Dates are tried next with DateTime.TryParse under the current culture, and both
	        // sides must parse.
	        if(DateTime.TryParse(thisString, out thisDateTime) && DateTime.TryParse(otherString, out otherDateTime))
	        {
                return thisDateTime.CompareTo(otherDateTime);
	        }

	        // Falls back to the culture-sensitive string.CompareTo, in which an empty string sorts
	        // before any non-empty one.
	        return thisString.CompareTo(otherString);
		}
        
        public override string ToString()
        {
            return Value ?? String.Empty;
        }
    }
}
