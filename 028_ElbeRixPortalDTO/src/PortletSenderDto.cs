namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Represents a portlet sender on UI
    /// </summary>
    public class PortletSenderDto
    {
        /// <summary>
        /// Portlet sender identifier from DB
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Sender identifier
        /// </summary>
        public int SenderId { get; set; }
    }
}
