namespace ElbeRix.Flow.Client
{
    using Framework;

    /// <summary>
    /// Tells the client how serious a session failure is and how to recover.
    /// </summary>
    public enum SessionExceptionLevel
    {
        /// <summary>
        /// Indicates unrecoverable issue and client should restart the application.
        /// </summary>
        InactiveSitting,

        /// <summary>
        /// Indicates that the session has become invalid and needs to create a new one.
        /// </summary>
        InvalidSitting
    }
}
