namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Carries version information
    /// </summary>
    public class EnterDto
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }
    }
}
