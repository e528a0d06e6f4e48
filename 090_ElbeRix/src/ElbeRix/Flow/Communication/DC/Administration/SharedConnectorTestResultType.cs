namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// The options for result type of the connection test result
    /// </summary>
    public enum SharedConnectorTestResultType
    {
        /// <summary>
        /// Success result type
        /// </summary>
        Success,
        /// <summary>
        /// Warning result type
        /// </summary>
        Warning,
        /// <summary>
        /// Error result type
        /// </summary>
        Error,
        /// <summary>
        /// Degraded result type
        /// </summary>
        Degraded,
        /// <summary>
        /// Healthy result type
        /// </summary>
        Healthy,
        /// <summary>
        /// Unhealthy result type
        /// </summary>
        Unhealthy
    }
}
