using System;

namespace ElbeRix.Framework.Util
{
    public static class StringExtensions
    {
        /// <summary>
        /// The name is matched case-insensitively; an unknown name throws ArgumentException.
        /// </summary>
        public static T ToEnum<T>(this string value) where T : struct, Enum
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// then stands in for a null or empty value.
        /// </summary>
        public static string IfNullOrEmpty(this string value, string then)
        {
            return string.IsNullOrEmpty(value) ? then : value;
        }

        /// <summary>
        /// Upper-cases the first letter and lower-cases the rest, so "JOIN" and "join" both give
        /// "Join".
        /// </summary>
        public static string ToUpperInitial(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return char.ToUpperInvariant(value[0]) + value.Substring(1).ToLowerInvariant();
        }
    }
}
