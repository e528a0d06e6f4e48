namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Represents a property of a portal for configuration
    /// </summary>
    public class PortalPropertyDto
    {
        /// <summary>
        /// Property identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Key / name of the property
        /// </summary>
        public string PropertyKey { get; set; }

        /// <summary>
        /// Property value
        /// </summary>
        public string PropertyValue { get; set; }
    }
}
