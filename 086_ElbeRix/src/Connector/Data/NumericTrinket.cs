/*
 * Wraps a decimal as a trinket with value equality, comparison against trinkets, decimals or
 * parseable text, and text conversion in both directions.
 */
using System;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	public class NumericTrinket : SimpleTrinket
	{
		public decimal Value { get; set; }

		public NumericTrinket()
		{
		}

		public NumericTrinket(decimal value)
		{
			Value = value;
		}

		public override object ToNativeType()
		{
			return Value;
		}

		public override int CompareTo(object obj)
		{
			if (obj is NumericTrinket)
			{
				return Value.CompareTo(((NumericTrinket)obj).Value);
			}
			if (obj is decimal)
			{
				return Value.CompareTo((decimal)obj);
			}

			NumericTrinket value;
			// Other objects go through their text and TryParse; null compares as zero.
			return TryParse((obj ?? new NumericTrinket()).ToString(), out value) ? Value.CompareTo(value.Value) : base.CompareTo(obj);
		}

		public override bool Equals(object obj)
		{
			var i = obj as NumericTrinket;
			return i != null && Value == i.Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			//ToString() maintains decimal trailing zeros if it's storing multi-digit numbers in decimal.
			//Don't use it without at least 2 decimal places
			string s = Value.ToString(CultureInfo.CurrentCulture);
			// Integers have no separator and skip the trimming, so "100" keeps its zeros.
			if (s.Contains('.') || (s.Contains(',')))
			{
				// Trailing zeros go first, then a separator left at either end: "1.500" becomes
				// "1.5" and "10.00" becomes "10".
				s = s.TrimEnd('0');
				s = s.Trim(new[] { ',', '.' });
			}

			return s;
		}

		public static bool TryParse(string str, out NumericTrinket result)
		{
			result = null;

			if (string.IsNullOrEmpty(str))
			{
				result = new NumericTrinket();
			}
			else
			{
				decimal d;
				// A comma is read as the decimal point and parsing uses the invariant culture, so
				// "1,5" gives 1.5.
				if (decimal.TryParse(str.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					result = new NumericTrinket(d);
				}
			}

			return result != null;
		}
	}
}
