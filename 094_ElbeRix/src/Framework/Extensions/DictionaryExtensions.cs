using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Produces log-friendly string of dictionary content.
        /// For example, dictionary of "key" to "value" pair will be converted to string as "(key: 'key', value: 'value')".
        ///
        /// Useful for logging Dictionaries
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static string ToLogString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            // Null and empty both give an empty string. Keys and values go through string.Format,
            // so a null value prints as ''.
            return dictionary == null || dictionary.Count == 0 ? string.Empty : string.Join(", ", dictionary.Select(pair => string.Format("(key: '{0}', value: '{1}')", pair.Key, pair.Value)).ToList());
        }

        public static Dictionary<string, string> ToQueryStringParameters(this Dictionary<string, string> parameters)
        {
            // Returns a new dictionary, never the input, so callers can modify the result freely;
            // null input yields an empty dictionary.
            return parameters == null ? new Dictionary<string, string>()
                : parameters
                    .Where(a => !string.Equals(a.Key, "SITTING_KEY", StringComparison.OrdinalIgnoreCase) && a.Key != "SESSION_KEY")
                    .ToDictionary(v => v.Key, v => v.Value);
        }

        /// <summary>
        /// Exact complement of ToQueryStringParameters: every key lands in exactly one of the two
        /// results.
        /// </summary>
        public static Dictionary<string, string> ToHeadersParameters(this Dictionary<string, string> parameters)
        {
            return parameters == null ? new Dictionary<string, string>()
                : parameters
                    .Where(a => string.Equals(a.Key, "SITTING_KEY", StringComparison.OrdinalIgnoreCase) || a.Key == "SESSION_KEY")
                    .ToDictionary(v => v.Key, v => v.Value);
        }
    }
}
