namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    /// <summary>
    /// Defines the values for the state of a defined version.
    /// </summary>
    public enum ServerObjectVersionState
    {
        /// <summary>
        /// The version has been created but not yet acquired.
        /// </summary>
        Created = 0,
        /// <summary>
        /// The file has been acquired and has not yet been saved.
        /// </summary>
        Acquired = 1,
        /// <summary>
        /// The version has been created and then committed
        /// </summary>
        Committed = 2,
        /// <summary>
        /// In this state the version has been published to the master version. This means that all editing users of the version will receive notification that they should refresh their local copy.
        /// </summary>
        Published = 3
    }
}
