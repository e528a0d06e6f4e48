namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// Links a portlet to a command by id.
    /// </summary>
    public class PortletCommandExportDto
    {
        /// <summary>
        /// Property for CommandId.
        /// </summary>
        public int CommandId { get; set; }
    }
}
