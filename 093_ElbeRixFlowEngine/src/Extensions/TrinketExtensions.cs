/*
 * Type tests and casts over the Trinket hierarchy. Each Is method is a plain type check that
 * returns false for null. Each As method is an as cast that returns null on a mismatch or on null
 * input, so callers must null-check the results. ThrowIfNaN differs because it converts before it
 * checks.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class TrinketExtensions
    {
        /// <summary>
        /// Converts trinket to numeric and if is NaN, it throws a NotANumberException
        /// </summary>
        /// <param name="trinket">number-like trinket</param>
        /// <returns>numeric trinket</returns>
        /// <exception cref="NotANumberException">If given trinket can not be parsed as a number</exception>
        public static NumericTrinket ThrowIfNaN(this Trinket trinket)
        {
            var numericTrinket = TrinketConvert.ConvertToNumericTrinket(trinket);
            if (numericTrinket.IsNaN) {
                throw new NotANumberException();
            }
            return numericTrinket;
        }

        public static StringTrinket AsString(this Trinket trinket)
        {
            // Returns null rather than converting when the trinket is not already a StringTrinket,
            // unlike ThrowIfNaN, which converts.
            return trinket as StringTrinket;
        }

        public static bool IsNumeric(this Trinket trinket)
        {
            return trinket is NumericTrinket;
        }

        public static NumericTrinket AsNumeric(this Trinket trinket) 
        {
            return trinket as NumericTrinket;
        }

        public static bool IsNilRecord(this Trinket trinket)
        {
            return trinket is NilRecordTrinket;
        }

        public static bool IsSimple(this Trinket trinket)
        {
            return trinket is SimpleTrinket;
        }

        public static SimpleTrinket AsSimple(this Trinket trinket)
        {
            return trinket as SimpleTrinket;
        }

        public static bool IsRecord(this Trinket trinket)
        {
            return trinket is RecordTrinket;
        }

        public static RecordTrinket AsRecord(this Trinket trinket)
        {
            return trinket as RecordTrinket;
        }

        public static bool IsTable(this Trinket trinket)
        {
            return trinket is TableTrinket;
        }

        public static TableTrinket AsTable(this Trinket trinket)
        {
            return trinket as TableTrinket;
        }

        /// <summary>
        /// Combines AsTable with its null check; table is null whenever false is returned.
        /// </summary>
        public static bool TryTakeAsTable(this Trinket trinket, out TableTrinket table)
        {
            table = trinket as TableTrinket;
            return table != null;
        }

        /// <summary>
        /// TableTrinketExtensions.GetRow relies on this being false for null, so null cells skip
        /// the binary path there.
        /// </summary>
        public static bool IsBinary(this Trinket trinket)
        {
            return trinket is BinaryStreamTrinket;
        }

        public static BinaryStreamTrinket AsBinary(this Trinket trinket)
        {
            return trinket as BinaryStreamTrinket;
        }
    }
}
