namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Represents a property of a portlet
    /// </summary>
    public class PortletPropertyDto
    {
        /// <summary>
        /// Portlet property identifier from DB
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique property name/key
        /// </summary>
        public string PropertyKey { get; set; }

        /// <summary>
        /// Property value
        /// </summary>
        public string PropertyValue { get; set; }
    }
}
