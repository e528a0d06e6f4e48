namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents a portlet event sender on export
    /// </summary>
    public class PortletSenderExportDto
    {
        /// <summary>
        /// Event sender identifier
        /// </summary>
        public int SenderId { get; set; }
    }
}
