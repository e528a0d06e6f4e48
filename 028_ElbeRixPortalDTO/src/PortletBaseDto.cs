namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Base class for portlets only for requests
    /// </summary>
    /// <seealso cref="ElbeRix.Portal.DTO.BaseDto" />
    public class PortletBaseDto : BaseDto
    {
        /// <summary>
        /// Portlet identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Portlet layout order identifier
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// User friendly portlet title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Unique portlet name
        /// </summary>
        /// <value>
        /// The unique name of the portlet.
        /// </value>
        public string InternalName { get; set; }
    }
}
