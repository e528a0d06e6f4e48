/*
 * Finds a search term in workflow text, ignoring case under the current culture, and classifies
 * the hit as an assignment, a variable usage or other. It returns a short excerpt only when the
 * matching category is enabled in the SearchCondition. The shorter overloads call the full one
 * with assignment and allUsage false and "{" and "}" as usage delimiters.
 */
using System;

namespace ElbeRix.Framework.Search
{
    /// <summary>
    /// Search functions for ElbeRix Meta
    /// </summary>
    public static class WorkflowSearch
    {
        /// <summary>
        /// Try to find a text in a Workflow or Workflow part.
        /// </summary>
        /// <param name="text">Text to look in.</param>
        /// <param name="searchCond">Search term to look for.</param>
        /// <param name="matchString">
        /// If text is matched against search term,
        /// this parameter contains the matched text,
        /// or null if no match was computed.
        /// </param>
        /// <returns>
        /// Text was matched against search term.
        /// </returns>
        public static bool TryMatchString(string text, SearchCondition searchCond, out SearchMatch matchString)
            => TryMatchString(text, searchCond, false, false, out matchString);

        public static bool TryMatchString(string text, SearchCondition searchCond, bool assignment, out SearchMatch matchString)
            => TryMatchString(text, searchCond, assignment, false, out matchString);

        public static bool TryMatchString(string text, SearchCondition searchCond, bool assignment, bool allUsage, out SearchMatch searchMatch)
            => TryMatchString(text, searchCond, assignment, allUsage, "{", "}", out searchMatch);

        public static bool TryMatchString(string text, SearchCondition searchCond, bool assignment, bool allUsage, string varUsagePrefix, string varUsageSuffix, out SearchMatch searchMatch)
        {
            const int maxLengthOfPreMatch = 15;

            if (!string.IsNullOrEmpty(text) && text.IndexOf(searchCond.SearchTerm, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                int matchIndex = text.IndexOf(searchCond.SearchTerm, StringComparison.CurrentCultureIgnoreCase);
                // The excerpt spans up to 15 characters on each side: a 5-character term at index
                // 40 of a 100-character text gives characters 25 to 59, and "..." is added on both
                // sides because neither edge of the text is reached.
                int startPartReturn = Math.Max(0, matchIndex - maxLengthOfPreMatch);
                int endPartReturn = Math.Min(text.Length, matchIndex + searchCond.SearchTerm.Length + maxLengthOfPreMatch);
                string searchMatchString = text.Substring(startPartReturn, endPartReturn - startPartReturn);
                if (startPartReturn > 0)
                    searchMatchString = "..." + searchMatchString;
                if (endPartReturn < text.Length)
                    searchMatchString += "...";

                string substring = text.Substring(0, matchIndex);
                // The term counts as inside a usage when the last prefix before it comes after the
                // last suffix before it. For "x = {customerName}" and the term "customer", the
                // prefix is at 4 and no suffix precedes it, so the term is a usage. With an empty
                // suffix, any preceding prefix counts.
                int index = string.IsNullOrEmpty(varUsageSuffix) ? -1 : substring.LastIndexOf(varUsageSuffix, StringComparison.CurrentCulture);
                bool searchTermIsUsage = substring.LastIndexOf(varUsagePrefix, StringComparison.CurrentCulture) > index;

                substring = text.Substring(matchIndex + searchCond.SearchTerm.Length);
                index = string.IsNullOrEmpty(varUsageSuffix) ? -1 : substring.IndexOf(varUsageSuffix, StringComparison.CurrentCulture);
                // Because && binds tighter than ||, this is true when a suffix follows and no
                // prefix does, or when the first following suffix comes before the first following
                // prefix; a missing suffix counts as -1.
                bool searchTermHasUsageAfter = index > -1 && substring.IndexOf(varUsagePrefix, StringComparison.CurrentCulture) == -1 ||
                                               index < substring.IndexOf(varUsagePrefix, StringComparison.CurrentCulture);
                // allUsage forces the usage category, and a term that itself contains a delimiter
                // also counts as a usage.
                bool containsUsage = allUsage || searchCond.SearchTerm.Contains(varUsagePrefix) || (!string.IsNullOrEmpty(varUsageSuffix) && searchCond.SearchTerm.Contains(varUsageSuffix)) ||
                                     searchTermIsUsage || searchTermHasUsageAfter;
                // A hit is returned if any enabled category applies; Other covers only text that
                // is neither an assignment nor a usage.
                if ((assignment && searchCond.Assignments) || (containsUsage && searchCond.Usage) || (!assignment && !containsUsage && searchCond.Other))
                {
                    searchMatch = new SearchMatch(searchMatchString);
                    return true;
                }
            }

            searchMatch = null;
            return false;
        }
    }
}
