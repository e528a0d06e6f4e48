namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// Links a portlet to a sender by id.
    /// </summary>
    public class PortletSenderExportDto
    {
        /// <summary>
        /// Property for SenderId.
        /// </summary>
        public int SenderId { get; set; }
    }
}
