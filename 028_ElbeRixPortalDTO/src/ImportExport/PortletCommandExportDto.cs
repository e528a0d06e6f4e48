namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Portlet Command instance (a command used within a portlet)
    /// </summary>
    public class PortletCommandExportDto
    {
        /// <summary>
        /// Command identifier
        /// </summary>
        public int CommandId { get; set; }
    }
}
