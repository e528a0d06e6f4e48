namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Type of user
    /// </summary>
    public enum SharedUserType
    {
        /// <summary>
        /// Administrative user
        /// </summary>
        [SharedFriendlyName("Full User")]
        FullUser,
        /// <summary>
        /// Non administrative user
        /// </summary>
        [SharedFriendlyName("Workflow User")]
        WorkflowUser,
        /// <summary>
        /// Read-Only (one way synchronization)
        /// </summary>
        [SharedFriendlyName("Machine User")]
        MachineUser,
        /// <summary>
        /// Read-Write User
        /// </summary>
        [SharedFriendlyName("Transaction User")]
        TransactionUser,
        /// <summary>
        /// Portal User
        /// </summary>
        [SharedFriendlyName("Portal User")]
        PortalUser,
        /// <summary>
        /// Public user
        /// </summary>
        [SharedFriendlyName("Public User")]
        PublicUser,
        /// <summary>
        /// FLOW Native User
        /// </summary>
        [SharedFriendlyName("App User")]
        AppUser,

        // Used by the Flow server records (017 ServerUser); appended so the values above stay.

        /// <summary>
        /// Default type of a server user created with a login only
        /// </summary>
        WorkflowOrBackOffice
    }
}
