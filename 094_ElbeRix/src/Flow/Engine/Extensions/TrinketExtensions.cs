/*
 * Provides type tests and casts for trinkets: each Is method checks the runtime type with is, each
 * As method casts with as, and ThrowIfNaN adds a numeric conversion followed by a NaN check.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Extensions
{
    /// <summary>
    /// Provides useful extension and helper methods for trinket handling.
    /// </summary>
    public static class TrinketExtensions
    {
        /// <summary>
        /// Goes through TrinketConvert rather than a cast, so the NaN check applies to the
        /// converted value; a NaN raises NotANumberException instead of being returned.
        /// </summary>
        public static NumericTrinket ThrowIfNaN(this Trinket trinket)
        {
            var numericTrinket = TrinketConvert.Convert<NumericTrinket>(trinket);
            if (numericTrinket.IsNaN) throw new NotANumberException();
            return numericTrinket;
        }
        /// <summary>
        /// Like every Is method here, this returns false for a null trinket, since is never matches
        /// null.
        /// </summary>
        public static bool IsString(this Trinket trinket)
        {
            return trinket is StringTrinket;
        }

        /// <summary>
        /// Like every As method here, this yields null both for a null trinket and for one of
        /// another type, so callers must either test first with the matching Is method or check the
        /// result for null.
        /// </summary>
        public static StringTrinket AsString(this Trinket trinket)
        {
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

        public static bool IsBoolean(this Trinket trinket)
        {
            return trinket is BooleanTrinket;
        }

        public static BooleanTrinket AsBoolean(this Trinket trinket)
        {
            return trinket as BooleanTrinket;
        }

        /// <summary>
        /// There is no AsNilRecord; only the type test is offered for NilRecordTrinket.
        /// </summary>
        public static bool IsNilRecord(this Trinket trinket)
        {
            return trinket is NilRecordTrinket;
        }

        public static bool IsDateTime(this Trinket trinket)
        {
            return trinket is DateTimeTrinket;
        }

        public static DateTimeTrinket AsDateTime(this Trinket trinket)
        {
            return trinket as DateTimeTrinket;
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

        public static bool IsTuple(this Trinket trinket)
        {
            return trinket is TupleTrinket;
        }

        public static TupleTrinket AsTuple(this Trinket trinket)
        {
            return trinket as TupleTrinket;
        }

        /// <summary>
        /// Binary means BinaryStreamTrinket; the table-to-shared conversion uses this test to turn
        /// such values into byte arrays.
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
