namespace ElbeRix.Framework.DotNet.Log
{
    /// <summary>
    /// Writes messages to the event log
    /// </summary>
    public interface ILogWriter
    {
        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="message">The message.</param>
        void LogEvent(string message);
    }
}
