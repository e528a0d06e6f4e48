namespace ElbeRix.Portal.DAL.Enums
{
    /// <summary>
    /// Direction of a command: receive or send.
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// Receive Command
        /// </summary>
        Receive,
        /// <summary>
        /// Send Command
        /// </summary>
        Send,
        /// <summary>
        /// The older name of Send (the portal's command services ask for it)
        /// </summary>
        Outbox = Send
    }
}
