namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Represents a Command (common API, update queries) in the Portal backend
    /// </summary>
    public class CommandDto
    {
        /// <summary>
        /// Portal Command identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique command identifier
        /// </summary>
        public string CommandType { get; set; }

        /// <summary>
        /// User-defined unique command code
        /// </summary>
        public string Code { get; set; }
    }
}
