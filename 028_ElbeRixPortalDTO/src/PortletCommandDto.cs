namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Portlet command representation for configuration
    /// </summary>
    public class PortletCommandDto
    {
        /// <summary>
        /// Portlet Command instance identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Command identifier in the Portal Backend
        /// </summary>
        public int CommandId { get; set; }
    }
}
