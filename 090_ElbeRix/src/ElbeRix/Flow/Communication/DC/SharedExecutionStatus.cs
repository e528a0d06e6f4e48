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
        Done,

        // States of the Flow server's stored executions (046 data source); appended so the
        // values above stay.

        /// <summary>
        /// State not known
        /// </summary>
        Unknown,
        /// <summary>
        /// Handed to roles and waiting to be picked up
        /// </summary>
        Assigned,
        /// <summary>
        /// Picked up by a user
        /// </summary>
        Reserved,
        /// <summary>
        /// Worked on and handed over
        /// </summary>
        Handled,
        /// <summary>
        /// Finished
        /// </summary>
        Finished,
        /// <summary>
        /// Waiting to be handled (exported as Unsolved)
        /// </summary>
        Pending,
        /// <summary>
        /// Not solved
        /// </summary>
        Unsolved,
        /// <summary>
        /// Finished with errors
        /// </summary>
        CompletedWithErrors,
        /// <summary>
        /// Voided
        /// </summary>
        Void
    }
}
