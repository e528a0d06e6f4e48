using System;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// The possible enumeration values when defining SharedAzureActiveDirectorySynchronization model
    /// </summary>
    [Flags]
    public enum SharedSyncSource
    {
        /// <summary>
        /// Flags enum: None must stay zero so an empty combination means no sync source.
        /// </summary>
        [SharedFriendlyName("None")]
        None = 0,
        /// <summary>
        /// Each source takes its own bit, so AD and Azure AD together give the value 3.
        /// </summary>
        [SharedFriendlyName("AD Synced")]
        AdSync = 1 << 0,
        /// <summary>
        /// Any later source must take the next free bit, 1 &lt;&lt; 2, so it can be combined with
        /// these.
        /// </summary>
        [SharedFriendlyName("Azure AD Synced")]
        AzureAdSync = 1 << 1,
        /// <summary>
        /// The name the Flow server records use for a user that comes from no directory; it is
        /// None.
        /// </summary>
        NotSynced = None,
        /// <summary>
        /// The exporter's name for AdSync.
        /// </summary>
        ActiveDirectory = AdSync,
        /// <summary>
        /// Synced from an LDAP directory.
        /// </summary>
        Ldap = 1 << 2,
        /// <summary>
        /// Kept by hand, from no directory; it is None.
        /// </summary>
        Manual = None,
    }
}
