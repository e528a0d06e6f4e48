using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// The leaf item; its queries, workflows and content blocks are what import mapping reads.
    /// </summary>
    public class PortletExportDto
    {
        /// <summary>
        /// Property for OldId.
        /// </summary>
        public int OldId { get; set; }

        /// <summary>
        /// Property for Code.
        /// This is used to refer a code when adding a portlet inside a container.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Property for Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Property for InternalName.
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Property for Content.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Property for Configuration.
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// Property for PortletType.
        /// </summary>
        public string PortletType { get; set; }

        /// <summary>
        /// Property for DataSourceType.
        /// </summary>
        public string DataSourceType { get; set; }

        /// <summary>
        /// Property for Commands.
        /// </summary>
        public IList<PortletCommandExportDto> Commands { get; set; }

        /// <summary>
        /// Property for Senders.
        /// </summary>
        public IList<PortletSenderExportDto> Senders { get; set; }

        /// <summary>
        /// Property for PortletPropertys.
        /// </summary>
        public IList<PortletPropertyExportDto> Properties { get; set; }

        /// <summary>
        /// Property for Queries.
        /// </summary>
        public IList<QueryExportDto> Queries { get; set; }

        /// <summary>
        /// Property for Workflows.
        /// </summary>
        public IList<WorkflowExportDto> Workflows { get; set; }
    }
}
