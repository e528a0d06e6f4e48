/*
 * Finds a search term in text, ignoring case, and decides whether the hit counts under the
 * condition's assignment, usage or other flags. The shorter overloads pass no assignment, no
 * all-usage, and braces as the variable usage markers, and all of them end in the full method. A
 * hit counts as usage when the markers around it look like an open pair. On a match the method
 * returns an excerpt with up to 15 characters on each side of the hit.
 */
using System;

namespace ElbeRix.Framework.Search
{
    public class SearchCondition
    {
        public SearchCondition(string searchTerm, bool assignments, bool usage, bool other)
        {
            this.SearchTerm = searchTerm;
            this.Assignments = assignments;
            this.Usage = usage;
            this.Other = other;
        }

        public String SearchTerm
        {
            get;
            private set;
        }

        public bool Assignments
        {
            get;
            private set;
        }

        public bool Usage
        {
            get;
            private set;
        }

        public bool Other
        {
            get;
            private set;
        }
    }

    public class SearchMatch
    {
        public SearchMatch(string textMatch)
        {
            this.TextMatch = textMatch;
        }

        public string TextMatch
        {
            get;
            private set;
        }
    }

    public static class WorkflowSearch
    {
        public static bool TryMatchString(string text, SearchCondition searchCond, out SearchMatch matchString)
        {
            return TryMatchString(text, searchCond, false, false, out matchString);
        }

        public static bool TryMatchString(string text, SearchCondition searchCond, bool assignment, out SearchMatch matchString)
        {
            return TryMatchString(text, searchCond, assignment, false, out matchString);
        }

        public static bool TryMatchString(string text, SearchCondition searchCond, bool assignment, bool allUsage, out SearchMatch searchMatch)
        {
            return TryMatchString(text, searchCond, assignment, allUsage, "{", "}", out searchMatch);
        }

        public static bool TryMatchString(string text, SearchCondition searchCond, bool assignment, bool allUsage, string varUsagePrefix, string varUsageSuffix, out SearchMatch searchMatch)
        {
            // IndexOf returns 0 for an empty term, so an empty term matches any non-empty text at
            // its start.
            if (!string.IsNullOrEmpty(text) && text.IndexOf(searchCond.SearchTerm, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                int index = text.IndexOf(searchCond.SearchTerm, StringComparison.CurrentCultureIgnoreCase);
                int displayOffset = 15;
                // Example: for a 100-character text with a 5-character term at index 40, begin is
                // 25 and end is 60, giving a 35-character slice; "..." is added on both sides
                // because neither edge of the text was reached.
                int begin = Math.Max(0, index - displayOffset);
                int end = Math.Min(text.Length, index + searchCond.SearchTerm.Length + displayOffset);
                var displayedText = text.Substring(begin, end - begin);
                if (begin > 0)
                {
                    displayedText = string.Format("...{0}", displayedText);
                }
                if (end < text.Length)
                {
                    displayedText = string.Format("{0}...", displayedText);
                }

                string textPre = text.Substring(0, index);

                int preVarIndex = string.IsNullOrEmpty(varUsageSuffix) ? -1 : textPre.LastIndexOf(varUsageSuffix, StringComparison.CurrentCulture);
                // Example: for "Set {amount} now" with the term "amount", textPre is "Set {"; it
                // has no suffix (-1) and a prefix at 4, so the hit counts as following an open
                // prefix.
                bool isInVariableUsagePreIndex = textPre.LastIndexOf(varUsagePrefix, StringComparison.CurrentCulture) > preVarIndex;

                string textPost = text.Substring(index + searchCond.SearchTerm.Length);
                int postVarIndex = string.IsNullOrEmpty(varUsageSuffix) ? -1 : textPost.IndexOf(varUsageSuffix, StringComparison.CurrentCulture);
                // True when a suffix follows the hit with no prefix after it, or when the first
                // suffix index is below the first prefix index, with a missing suffix counting as
                // -1.
                bool isInVariableUsagePostIndex = (postVarIndex > -1 && textPost.IndexOf(varUsagePrefix, StringComparison.CurrentCulture) == -1) || postVarIndex < textPost.IndexOf(varUsagePrefix, StringComparison.CurrentCulture);
                // The hit counts as usage outright when allUsage is set, when the term itself
                // contains a marker, or when an open prefix comes before it; only in the remaining
                // cases does the text after the hit decide.
                bool isInVariableUsage = !allUsage && !searchCond.SearchTerm.Contains(varUsagePrefix) && (string.IsNullOrEmpty(varUsageSuffix) || !searchCond.SearchTerm.Contains(varUsageSuffix)) && !isInVariableUsagePreIndex ? isInVariableUsagePostIndex : true;

                //for searching assignments and usage at same search
                if(((assignment && searchCond.Assignments) || (isInVariableUsage && searchCond.Usage)) || ((!assignment && !isInVariableUsage) && searchCond.Other))
                {
                    searchMatch = new SearchMatch(displayedText);
                    return true;
                }
            }
            // Empty or null text, a missing term, or a hit that no flag accepts all end here with
            // a null match.
            searchMatch = null;
            return false;
        }
    }
}
