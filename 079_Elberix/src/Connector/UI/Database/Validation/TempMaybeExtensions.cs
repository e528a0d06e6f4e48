/*
 * Extension methods that pick a name not yet used in a collection by appending a counter to a
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Connector.UI.Database.Validation
{
    /// <summary>
    /// Helper functins for IEnumerable Linq statements.
    /// </summary>
    public static class TempMaybeExtensions
    {
        /// <summary>
        /// Returns the prefix itself when that is allowed and free; otherwise the first of prefix1,
        /// prefix2 and so on that is not taken, e.g. 'a' with 'a' and 'a1' existing gives 'a2'.
        /// Comparison is ordinal and case-sensitive.
        /// </summary>
        public static string UniqueName<T>(this IEnumerable<T> existing, string prefix, Func<T, string> getName, bool allowWithoutNumber)
        {
            if (allowWithoutNumber && !existing.Any(x => getName(x) == prefix))
            {
                return prefix;
            }

            int i = 1;
            while (existing.Any(x => getName(x) == prefix + i))
            {
                i++;
            }
            return prefix + i;
        }

        /// <summary>
        /// Allows the bare prefix, so a numbered name comes back only when the prefix is already
        /// used.
        /// </summary>
        public static string UniqueName<T>(this IEnumerable<T> existing, string prefix, Func<T, string> getName)
        {
            return existing.UniqueName(prefix, getName, true);
        }
    }
}
