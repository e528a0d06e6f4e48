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
            const string guidPattern = "[a-fA-F0-9]{8}(\\-[a-fA-F0-9]{4}){3}\\-[a-fA-F0-9]{12}";

            if (String.IsNullOrEmpty(stringValue))
                return Guid.Empty;

            // The pattern is unanchored, so text around a GUID still matches and then reaches the
            // Guid constructor, which may throw.
            var rgx = new Regex(guidPattern);
            var match = rgx.IsMatch(stringValue);
            if (match)
                return new Guid(stringValue);
            return Guid.Empty;
        }

        public static bool AssistantTryParse(string s, out int result)
        {
            bool success = false;
            try
            {
                // Convert.ToInt32 returns 0 for a null string, so null parses as success with 0.
                result = Convert.ToInt32(s);
                success = true;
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

        public static bool AssistantTryParse(string s, out byte result)
        {
            bool success = false;
            try
            {
                result = Convert.ToByte(s);
                success = true;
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

        public static bool AssistantTryParse(string s, out short result)
        {
            bool success = false;
            try
            {
                result = Convert.ToInt16(s);
                success = true;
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

        public static bool AssistantTryParse(string s, out long result)
        {
            bool success = false;
            try
            {
                result = Convert.ToInt64(s);
                success = true;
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

        public static bool AssistantTryParse(string s, out decimal result)
        {
            bool success = false;
            try
            {
                result = Convert.ToDecimal(s);
                success = true;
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
                // Goes through decimal rather than double, so values outside the decimal range
                // raise OverflowException, which is not caught.
                result = (float)Convert.ToDecimal(s);
                success = true;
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
                result = Convert.ToDouble(s);
                success = true;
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
                // The string is parsed as int and then cast, so "200" succeeds here as -56 when
                // unchecked.
                result = (sbyte)Convert.ToInt32(s);
                success = true;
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
                // Parsed as ulong and then cast, so "4294967296" wraps to 0 when unchecked;
                // negative input throws OverflowException.
                result = (uint)Convert.ToUInt64(s);
                success = true;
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

        public static bool AssistantTryParse(string s, out ulong result)
        {
            bool success = false;
            try
            {
                result = Convert.ToUInt64(s);
                success = true;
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
                // Same widening parse as the uint overload: "65536" becomes 0 when unchecked.
                result = (ushort)Convert.ToUInt64(s);
                success = true;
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
            bool success = false;
            try
            {
                result = Decimal.Parse(s, styles, provider);
                success = true;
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
