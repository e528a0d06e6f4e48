using System;
namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// AD sync calculation options
    /// </summary>
    [Flags]
    public enum SharedAdSyncOptions
    {
        /// <summary>
        /// Legacy synchronization option
        /// </summary>
        LdapMatchingRuleInChain = 0,
        /// <summary>
        /// Enabling this option causes FLOW to iterate the tree of the groups when calculating AD groups for the user...
        /// </summary>
        RecursiveMemberSearch = 1 << 0,
        /// <summary>
        ///  Only direct members are taken into account, subgroups are not searched.
        /// </summary>
        OnlyDirectMembersNoSubgroups = 1 << 1,
        /// <summary>
        /// No option set.
        /// </summary>
        None = 0,
    }
}
