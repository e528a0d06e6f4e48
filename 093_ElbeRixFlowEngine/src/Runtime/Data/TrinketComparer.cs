/*
 * Orders two trinkets for sorting and equality checks, and returns only -1, 0 or 1. A numeric
 * comparison is chosen when either side is numeric and the other converts to a number. Otherwise,
 * if both sides convert to text, they are compared ordinally without regard to case. Any other
 * pair throws InvalidTrinketComparisonException with both runtime types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    class TrinketComparer : IComparer<Trinket>
    {
        public int Compare(Trinket x, Trinket y)
        {
            // One side must already be numeric; the other may be a boolean or numeric string, so "2"
            // compares as 2.
            if ((x.IsNumeric() && TrinketConvert.CanConvert<NumericTrinket>(y))
                || (y.IsNumeric() && TrinketConvert.CanConvert<NumericTrinket>(x)))
            {
                var xNumeric = x.ConvertToNumericTrinket();
                var yNumeric = y.ConvertToNumericTrinket();
                // NaN sorts below every number and equals another NaN, so the order stays
                // consistent; e.g. NaN against 5 gives -1, and 5 against NaN gives 1.
                if(xNumeric.IsNaN)
                {
                    if(yNumeric.IsNaN)
                    {
                        return 0;
                    }
                    else 
                    {
                       return -1;
                    }
                }
                else if(yNumeric.IsNaN)
                {
                    return 1;
                }
                else if (xNumeric.Value > yNumeric.Value)
                {
                    return 1;
                }
                else if (xNumeric.Value < yNumeric.Value)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (TrinketConvert.CanConvert<StringTrinket>(x) && TrinketConvert.CanConvert<StringTrinket>(y))
            {
                // Sign flattens the string comparer's result; e.g. "abc" against "ABD" gives -1.
                return Math.Sign(StringComparer.OrdinalIgnoreCase.Compare(x.ConvertToStringTrinket().Value, y.ConvertToStringTrinket().Value));
            }
            else
            {
                throw new InvalidTrinketComparisonException(x.GetType(), y.GetType());
            }
        }
    }
}
