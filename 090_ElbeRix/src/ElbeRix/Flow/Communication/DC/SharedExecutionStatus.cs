namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// This communication object describes the possible execution states
    /// </summary>
    public enum SharedExecutionStatus
    {
        /// <summary>
        /// No one has joined the execution yet.
        /// </summary>
        Available, 
        /// <summary>
        /// Current state when execution is on progress
        /// </summary>
        Ongoing,
        /// <summary>
        /// Current state when execution is finished
        /// </summary>
        Completed,
        /// <summary>
        ///  Part of all executions on this voyage is completed but some are still left
        /// </summary>
        PartCompleted,
        /// <summary>
        /// All executions on one voyage are in completed state
        /// </summary>
        Done
    }
}
