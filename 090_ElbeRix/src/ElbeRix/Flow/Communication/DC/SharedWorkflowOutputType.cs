namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Indicates whether the output type is a stream or is JSON
    /// </summary>
    public enum SharedWorkflowOutputType
    {
        /// <summary>
        /// The output of the phase output is an JSON object
        /// </summary>
        [SharedFriendlyName("Default output (JSON)")]
        Json,

        /// <summary>
        /// The output is a stream
        /// </summary>
        [SharedFriendlyName("Binary output (Stream)")]
        Stream
    }
}
