namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// The access control setting on workflow level
    /// Nested level classes inherit the access of top level items
    /// </summary>
    public enum SharedAccessLevel
    {
        /// <summary>
        /// The user has access to work on assigned executions
        /// </summary>
        Work,
        /// <summary>
        /// The user has full access to administer workflows
        /// </summary>
        [SharedFriendlyName("Administer Workflows")]
        AdministerWorkflows,
        /// <summary>
        /// The user has full administrative access to all levels
        /// </summary>
        [SharedFriendlyName("Administer All")]
        AdministerBasicData,
        /// <summary>
        /// Default access level of a server user created without one (017 ServerUser); appended
        /// so the values above stay.
        /// </summary>
        ReadOnly
    }
}
