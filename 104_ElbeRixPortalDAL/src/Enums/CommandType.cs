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
        Send
    }
}
