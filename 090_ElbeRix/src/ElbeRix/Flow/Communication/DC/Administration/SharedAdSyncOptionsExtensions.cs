/*
 * Converts the three handled SharedAdSyncOptions values to fixed display strings and back, so each
 * string ToAdSyncOptionsString returns parses back to the same value; any other input throws
 * ArgumentOutOfRangeException in either direction.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public static class SharedAdSyncOptionsExtensions
    {
        /// <summary>
        /// Each text is used by both switches, so editing one changes both directions at once, and
        /// strings stored with the old text stop parsing.
        /// </summary>
        private const string LdapMatchingRuleInChain = "Extended Match (Slow)";
        private const string RecursiveMemberSearch = "Recursive Member Search";
        private const string OnlyDirectMembersNoSubgroups = "Only Direct Members";

        public static string ToAdSyncOptionsString(this SharedAdSyncOptions options)
        {
            switch (options)
            {
                case SharedAdSyncOptions.LdapMatchingRuleInChain:
                    return LdapMatchingRuleInChain;
                case SharedAdSyncOptions.RecursiveMemberSearch:
                    return RecursiveMemberSearch;
                case SharedAdSyncOptions.OnlyDirectMembersNoSubgroups:
                    return OnlyDirectMembersNoSubgroups;
                default:
                    // Also reached by enum values that have no case here, such as an integer cast
                    // to the enum.
                    throw new ArgumentOutOfRangeException(nameof(options), options, null);
            }
        }

        public static SharedAdSyncOptions ToAdSyncOptions(this string options)
        {
            // Matching is an exact, case-sensitive comparison; a null string matches no case and
            // so also throws.
            switch (options)
            {
                case LdapMatchingRuleInChain:
                    return SharedAdSyncOptions.LdapMatchingRuleInChain;
                case RecursiveMemberSearch:
                    return SharedAdSyncOptions.RecursiveMemberSearch;
                case OnlyDirectMembersNoSubgroups:
                    return SharedAdSyncOptions.OnlyDirectMembersNoSubgroups;
                default:
                    throw new ArgumentOutOfRangeException(nameof(options), options, null);
            }
        }
    }
}
