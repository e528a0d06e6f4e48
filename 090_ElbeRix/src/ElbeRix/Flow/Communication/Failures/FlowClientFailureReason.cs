namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>
    /// Reasons for a failure on the client side
    /// </summary>
    public enum FlowClientFailureReason
    {
        /// <summary>
        /// The only client-side reason so far; reasons reported by the server are in
        /// FlowServerFailureReason.
        /// </summary>
        TimeOut
    }
}
