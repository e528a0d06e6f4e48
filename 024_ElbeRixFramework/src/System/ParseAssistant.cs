/*
 * Converts strings to values and reports failure as a false return instead of an exception.
 * ParseGuid checks for a GUID shape before calling Guid.TryParse, and each AssistantTryParse
 * overload calls the matching Convert or Parse method inside a try block. Each overload starts
 * with success false and sets it only after the conversion returns. When a listed exception is
 * caught, it writes a default (0, false or DateTime.MinValue) to the out parameter. Most overloads
 * parse with the current culture and default styles, and the methods share no state, so they can
 * be called in any order.
 */
using System.Text.RegularExpressions;

namespace System
{
    public static class ParseAssistant
    {
        /// <summary>
        /// Null or empty input yields Guid.Empty; so does any string without the 8-4-4-4-12 hex
        /// pattern.
        /// </summary>
        public static Guid ParseGuid(string stringValue)
        {
            // Only the hyphenated layout matches, so the 32-digit form without hyphens fails this
            // check and yields Guid.Empty even though Guid.TryParse would accept it.
            const string guidPattern = "[a-fA-F0-9]{8}(\\-[a-fA-F0-9]{4}){3}\\-[a-fA-F0-9]{12}";

            if (String.IsNullOrEmpty(stringValue))
                return Guid.Empty;

            // The pattern is unanchored, so text around a GUID still matches; Guid.TryParse then
            // rejects such input and Guid.Empty is returned.
            var rgx = new Regex(guidPattern);
            // IsMatch only confirms that the shape occurs somewhere in the string and extracts
            // nothing, so Guid.TryParse still receives the whole original string.
            var match = rgx.IsMatch(stringValue);
            Guid parsed;
            // Both checks must pass. Braced input or input padded with spaces contains the pattern
            // and is also accepted by Guid.TryParse, so it parses.
            if (match && Guid.TryParse(stringValue, out parsed))
                return parsed;
            return Guid.Empty;
        }

        /// <summary>
        /// Convert.ToInt32 parses integer style in the current culture. "42" gives 42 and true,
        /// while "12.5", "1,000" or an empty string throw FormatException and give 0 and false. A
        /// zero result alone cannot tell a parsed "0" from a failure, so callers must check the
        /// returned bool.
        /// </summary>
        public static bool AssistantTryParse(string s, out int result)
        {
            bool success = false;
            try
            {
                // Convert.ToInt32 returns 0 for a null string, so null parses as success with 0.
                result = Convert.ToInt32(s);
                // Reached only when the conversion returned, so any caught exception leaves
                // success false; the same ordering holds in every overload below.
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        /// <summary>
        /// The byte range is 0 to 255: "255" succeeds, while "256" or "-1" throws OverflowException
        /// and reports 0 with false.
        /// </summary>
        public static bool AssistantTryParse(string s, out byte result)
        {
            bool success = false;
            try
            {
                result = Convert.ToByte(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        /// <summary>
        /// The range is -32768 to 32767, so "40000" overflows and reports 0 with false.
        /// </summary>
        public static bool AssistantTryParse(string s, out short result)
        {
            bool success = false;
            try
            {
                result = Convert.ToInt16(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        /// <summary>
        /// Same flow as the int overload with the Int64 range; null likewise succeeds with 0L.
        /// </summary>
        public static bool AssistantTryParse(string s, out long result)
        {
            bool success = false;
            try
            {
                result = Convert.ToInt64(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0L;
            }
            catch (FormatException)
            {
                result = 0L;
            }
            catch (InvalidCastException)
            {
                result = 0L;
            }

            return success;
        }

        /// <summary>
        /// Convert.ToDecimal uses number style in the current culture, which allows a decimal point
        /// and group separators but no exponent. So "1E3" reports failure here while the float and
        /// double overloads accept it.
        /// </summary>
        public static bool AssistantTryParse(string s, out decimal result)
        {
            bool success = false;
            try
            {
                result = Convert.ToDecimal(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        public static bool AssistantTryParse(string s, out float result)
        {
            bool success = false;
            try
            {
                // Parsed directly as float, so exponent notation and magnitudes beyond decimal's range
                // parse; .NET Framework reports values outside the float range as failure.
                result = Convert.ToSingle(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        public static bool AssistantTryParse(string s, out double result)
        {
            bool success = false;
            try
            {
                // Exponent notation parses here, so "1E3" gives 1000 and true.
                result = Convert.ToDouble(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        public static bool AssistantTryParse(string s, out sbyte result)
        {
            bool success = false;
            try
            {
                // The string is parsed directly as sbyte, so "200" is reported as failure.
                result = Convert.ToSByte(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        public static bool AssistantTryParse(string s, out uint result)
        {
            bool success = false;
            try
            {
                // Parsed directly as uint, so "4294967296" and negative input are reported as
                // failure.
                result = Convert.ToUInt32(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        /// <summary>
        /// Negative input such as "-1" lies outside the unsigned range and reports 0 with false.
        /// </summary>
        public static bool AssistantTryParse(string s, out ulong result)
        {
            bool success = false;
            try
            {
                result = Convert.ToUInt64(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        public static bool AssistantTryParse(string s, out ushort result)
        {
            bool success = false;
            try
            {
                // Parsed directly as ushort, like the uint overload: "65536" is reported as failure.
                result = Convert.ToUInt16(s);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        /// <summary>
        /// Only this overload is declared with this, so it alone can be called as an extension on a
        /// string. Null converts to DateTime.MinValue with success true, so a null input and a
        /// failure differ only in the returned bool.
        /// </summary>
        public static bool AssistantTryParse(this string s, out DateTime result)
        {
            bool success = false;
            try
            {
                result = Convert.ToDateTime(s);
                success = true;
            }
            catch (FormatException)
            {
                // MinValue on failure is the same value that null yields on success.
                result = DateTime.MinValue;
            }
            catch (InvalidCastException)
            {
                result = DateTime.MinValue;
            }

            return success;
        }

        /// <summary>
        /// provider and styles are accepted for signature compatibility but never passed on;
        /// parsing uses the current culture.
        /// </summary>
        public static bool AssistantTryParse(string s, IFormatProvider provider, Globalization.DateTimeStyles styles, out DateTime result)
        {
            // The body is identical to the extension overload, so results depend on the current
            // culture whatever provider and styles are passed.
            bool success = false;
            try
            {
                result = Convert.ToDateTime(s);
                success = true;
            }
            catch (FormatException)
            {
                result = DateTime.MinValue;
            }
            catch (InvalidCastException)
            {
                result = DateTime.MinValue;
            }

            return success;
        }

        /// <summary>
        /// Only this overload honours the style and provider arguments.
        /// </summary>
        public static bool AssistantTryParse(string s, Globalization.NumberStyles styles, IFormatProvider provider, out decimal result)
        {
            // Unlike the Convert-based overloads, Decimal.Parse throws ArgumentNullException for
            // null and ArgumentException for an invalid styles value. Neither is caught, so both
            // reach the caller. Example: styles Float with the invariant culture turns "1.5E3"
            // into 1500 and true.
            bool success = false;
            try
            {
                result = Decimal.Parse(s, styles, provider);
                success = true;
            }
            catch (OverflowException)
            {
                result = 0;
            }
            catch (FormatException)
            {
                result = 0;
            }
            catch (InvalidCastException)
            {
                result = 0;
            }

            return success;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "True" or "False" in any casing; null gives false with
        /// success true.
        /// </summary>
        public static bool AssistantTryParse(string s, out bool result)
        {
            // Surrounding whitespace is trimmed, but "1", "0" or "yes" throw FormatException and
            // give false with success false.
            bool success = false;
            try
            {
                result = Convert.ToBoolean(s);
                success = true;
            }
            catch (FormatException)
            {
                result = false;
            }
            catch (InvalidCastException)
            {
                result = false;
            }

            return success;
        }
    }
}
