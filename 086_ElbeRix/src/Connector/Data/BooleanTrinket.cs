/*
 * Wraps a bool as a trinket, with value equality, comparison against trinkets, bools or parseable
 * text, and a lenient parser.
 */
using System;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	public class BooleanTrinket : SimpleTrinket
	{
		public bool Value { get; set; }

		public BooleanTrinket()
		{
		}

		public BooleanTrinket(bool value)
		{
			Value = value;
		}

		public override object ToNativeType()
		{
			return Value;
		}

		public override bool Equals(object obj)
		{
			var i = obj as BooleanTrinket;
			return i != null && Value == i.Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override int CompareTo(object obj)
		{
			if (obj is BooleanTrinket)
			{
				return Value.CompareTo(((BooleanTrinket) obj).Value);
			}
			if (obj is bool)
			{
				return Value.CompareTo((bool) obj);
			}

			BooleanTrinket value;
			// Any other object is compared through its text: null becomes false, and text that
			// TryParse accepts is compared via the BooleanTrinket branch above; otherwise the base
			// comparison decides.
			return TryParse((obj ?? false).ToString(), out value) ? CompareTo(value) : base.CompareTo(obj);
		}

		public static bool TryParse(string str, out BooleanTrinket result)
		{
			result = null;

			// Null or empty text succeeds with a false trinket.
			if (string.IsNullOrEmpty(str))
			{
				result = new BooleanTrinket();
			}
			else
			{
				bool b;
				if (bool.TryParse(str, out b))
				{
					result = new BooleanTrinket(b);
				}
				else
				{
					decimal d;
					// Numeric text in the current culture counts as true when non-zero: "2" gives
					// true, "0.0" false; text that fits neither format leaves result null.
					if (decimal.TryParse(str, out d))
					{
						result = new BooleanTrinket(d != 0.0000m);
					}
				}
			}

			return result != null;
		}

		public override string ToString()
		{
			return Value ? bool.TrueString : bool.FalseString;
		}
	}
}
