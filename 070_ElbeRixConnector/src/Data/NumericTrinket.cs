/*
 * Wraps a decimal as a simple trinket whose parsing accepts either comma or dot as the decimal
 * separator and whose display drops trailing fractional zeros.
 */
using System.Runtime.CompilerServices;
using System;
using System.Globalization;
using System.Linq;
namespace ElbeRix.Connector.Data
{
	/// <summary>
	/// Represents a number type data with an arbitrary degree of precision (as decimal).
	/// </summary>
	[Serializable]
	public class NumericTrinket : SimpleTrinket
	{
		public decimal Value { get; set; }

		public NumericTrinket ()
		{
		}
		
		public NumericTrinket (decimal value)
		{
			this.Value = value;
		}

		public override object ToNativeType() {
			return Value;
		}

		public override int CompareTo(object obj)
		{

			if (obj is NumericTrinket)
			{
				return Value.CompareTo((obj as NumericTrinket).Value);
			}

			else if (obj is decimal)
			{
				return Value.CompareTo(((decimal)obj));
			}

			// Other objects go through their text; null becomes a default trinket, so it compares
			// as zero.
			NumericTrinket result;

			//Try parse other object as a number
			if (!TryParse((obj ?? new NumericTrinket()).ToString(), out result))
			{
				return base.CompareTo(obj);
			}
			 
			return Value.CompareTo(result.Value); 
		}

		public override bool Equals(object obj)
		{
			var trinket = obj as NumericTrinket;
						
			return trinket != null && Value == trinket.Value;
		}

		public override int GetHashCode() 
		{
			return Value.GetHashCode ();
		}

		public override string ToString()
		{
			// Separators are trimmed from both ends after the zeros: 1.500 gives "1.5", 2.00 gives
			// "2." and then "2", while 100 has no separator and keeps its zeros.
			string str = Value.ToString(CultureInfo.CurrentCulture);

			//Strip zeros if num is a floating point
			if (str.Contains('.') || str.Contains(',')) 
			{
				str = str.TrimEnd('0');
				return str.Trim(',', '.');
			}

			return str; 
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
				decimal value;
				// Commas become dots before an invariant Float parse, so "3,5" gives 3.5 and "1e3"
				// gives 1000; null or empty text instead yields zero.
				if (decimal.TryParse (str.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) 
				{
					result = new NumericTrinket(value);
				}
			}

			return result != null;
		}
	}
}
