using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Contains all information on a portlet needed for export
    /// </summary>
    public class PortletExportDto
    {
        /// <summary>
        /// Used for internal ID mapping
        /// </summary>
        public int OldId { get; set; }

        /// <summary>
        /// Unique portlet code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Title used on UI
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Unique layout name used within page layout definition
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Content of the portlet
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Configuration of the portlet
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// Plugin code
        /// </summary>
        public string PortletType { get; set; }

        /// <summary>
        /// Datasource type used
        /// </summary>
        public string DataSourceType { get; set; }

        /// <summary>
        /// Commands, APIs, etc.
        /// </summary>
        public IList<PortletCommandExportDto> Commands { get; set; }

        /// <summary>
        /// Portlet event senders - Notifiers/Broadcast senders
        /// </summary>
        public IList<PortletSenderExportDto> Senders { get; set; }

        /// <summary>
        /// Custom portlet properties
        /// </summary>
        public IList<PortletPropertyExportDto> Properties { get; set; }

        /// <summary>
        /// SQL queries - exported as attachments
        /// </summary>
        public IList<QueryExportDto> Queries { get; set; }

        /// <summary>
        /// Workflows - exported as attachments
        /// </summary>
        public IList<WorkflowExportDto> Workflows { get; set; }
    }
}
