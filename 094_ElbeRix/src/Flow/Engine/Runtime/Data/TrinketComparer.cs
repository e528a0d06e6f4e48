/*
 * Orders trinkets for sorting. If x is numeric and y can convert to numeric, they are compared by
 * value, with NaN sorting below every number and equal to NaN. Otherwise, if both convert to
 * strings, they are compared ordinally ignoring case. Anything else throws
 * InvalidTrinketComparisonException, naming both types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class InvalidTrinketComparisonException : Exception
    {
        public InvalidTrinketComparisonException(Type type1, Type type2)
            : base(string.Format("Unable to compare the types '{0}' and '{1}'",
                type1 == null ? "null" : type1.Name,
                type2 == null ? "null" : type2.Name)) { }
    }

    internal class TrinketComparer : IComparer<Trinket>
    {
        public int Compare(Trinket x, Trinket y)
        {
            // Only x must already be numeric; if only y is numeric and x merely convertible, the
            // pair falls through to string comparison.
            if (x.IsNumeric() && y.CanConvert<NumericTrinket>())
            {
	            var f = x.AsNumeric();
	            var s = TrinketConvert.Convert<NumericTrinket>(y);

	            if (f.IsNaN)
		            return s.IsNaN ? 0 : -1;
				if (s.IsNaN)
					return 1;
				if (f.Value > s.Value)
		            return 1;
	            if (f.Value < s.Value)
		            return -1;
	            return 0;
				
            }
            else if (x.CanConvert<StringTrinket>() && y.CanConvert<StringTrinket>())
            {
                // Ignoring case, "apple" and "APPLE" compare equal; otherwise characters are
                // compared by code, not by culture.
                return StringComparer.OrdinalIgnoreCase.Compare(
                    TrinketConvert.Convert<StringTrinket>(x).Value,
                    TrinketConvert.Convert<StringTrinket>(y).Value);
            }

            throw new InvalidTrinketComparisonException(x.GetType(), y.GetType());
        }
    }
}
