namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// The possible statuses of the help request
    /// </summary>
    public enum SharedHelpRequestStatus
    {
        /// <summary>
        /// The execution has been opened for the first time
        /// </summary>
        New,
        /// <summary>
        /// The execution has been picked up by an administrator
        /// </summary>
        InProgress,
        /// <summary>
        /// The execution has been sent back to the user
        /// </summary>
        SentBack,
        /// <summary>
        /// The administrator has retried the suitcase
        /// </summary>
        Retried,
        /// <summary>
        /// The administrator has retried the errored suitcase  after making some changes
        /// </summary>
        RetriedWithErrors,
        /// <summary>
        /// The help request has been resolved
        /// </summary>
        Resolved,
        /// <summary>
        /// The help request was cancelled by an administrator.
        /// </summary>
        CancelledByAdministrator,
        /// <summary>
        /// The help request was cancelled by the user.
        /// </summary>
        CancelledByUser,
        /// <summary>
        /// The help request was removed because the session was closed.
        /// </summary>
        RemovedSessionClosed,

        // Statuses the Flow server data source writes and reads (046 CrudHelpRequestSource);
        // appended so the values above stay.

        /// <summary>
        /// Closed by an administrator
        /// </summary>
        Closed,
        /// <summary>
        /// Cancelled by the user
        /// </summary>
        CanceledByUser,
        /// <summary>
        /// Closed because the user's sitting ended
        /// </summary>
        HelpRequestClosed,
        /// <summary>
        /// Someone else already changed the help request
        /// </summary>
        PersonAlreadyChangedHelpRequest
    }
}
