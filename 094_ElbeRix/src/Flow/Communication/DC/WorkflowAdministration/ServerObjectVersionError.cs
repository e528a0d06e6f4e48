namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    /// <summary>
    /// Defines values for the error condition of a defined version.
    /// </summary>
    public enum ServerObjectVersionError
    {
        /// <summary>
        /// No errors were found, related to the settings of the version.
        /// </summary>
        NoErrors = 0,
        /// <summary>
        /// The object has warnings.
        /// </summary>
        Warnings = 1,
        /// <summary>
        /// The object has errors.
        /// </summary>
        Errors = 2
    }
}
