/*
 * Splits a parameter dictionary into two disjoint parts: SITTING_KEY and SESSION_KEY entries go to
 * headers, all other entries to the query string.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication
{
    public static class DictionaryQueryStringExtensions
    {
        /// <summary>
        /// SITTING_KEY is matched ignoring case but SESSION_KEY only exactly, so "session_key"
        /// stays in the query string; a null input gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> ToQueryStringParameters(this Dictionary<string, string> parameters)
        {
            return parameters?.Where(a => !string.Equals(a.Key, "SITTING_KEY", System.StringComparison.OrdinalIgnoreCase) && a.Key != "SESSION_KEY")
                .ToDictionary(v => v.Key,v => v.Value) ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// Mirror of ToQueryStringParameters with the same matching rules, so each entry lands in
        /// exactly one of the two results.
        /// </summary>
        public static Dictionary<string, string> ToHeadersParameters(this Dictionary<string, string> parameters)
        {
            return parameters?
                       .Where(a => string.Equals(a.Key, "SITTING_KEY", System.StringComparison.OrdinalIgnoreCase) ||
                                   a.Key == "SESSION_KEY")
                       .ToDictionary(v => v.Key, v => v.Value) ??
                   new Dictionary<string, string>();
        }
    }
}
