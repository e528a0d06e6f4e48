namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// Collection format enum to be used when serializing the operation url and its query string.
    /// </summary>
    public enum ParameterCollectionFormat
    {
        /// <summary>
        /// Zero is the default when no format is set.
        /// </summary>
        Undefined = 0,
        Csv = 1,
        Ssv = 2,
        Tsv = 3,
        Pipes = 4,
        /// <summary>
        /// Multi repeats the parameter name per value instead of joining them.
        /// </summary>
        Multi = 5,
    }
}
