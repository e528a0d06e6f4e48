using System;
using System.Collections.Generic;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Full information of an existing portlet
    /// </summary>
    public class PortletDto : PortletBaseDto
    {
        /// <summary>
        /// Portlet unique code
        /// </summary>
        public Guid Code { get; set; }

        /// <summary>
        /// Content of the portlet
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Configuration of the portlet
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// If a project plugin, this is the plugin
        /// </summary>
        public string PortletType { get; set; }

        /// <summary>
        /// Portlet datasource type
        /// </summary>
        public string DataSourceType { get; set; }

        /// <summary>
        /// Tab identifier
        /// </summary>
        public int TabId { get; set; }

        /// <summary>
        /// Container identifier
        /// </summary>
        public int PortletContainerId { get; set; }

        /// <summary>
        /// In case this is used for copying a portlet, marks the portlet as a copy.
        /// </summary>
        public bool IsACopy { get; set; }

        /// <summary>
        /// Commands for use in the portlet
        /// </summary>
        public IList<PortletCommandDto> Commands { get; set; }

        /// <summary>
        /// Handlers for the events fired of the content of the portlet.
        /// </summary>
        public IList<PortletSenderDto> Senders { get; set; }

        /// <summary>
        /// List of portlet properties
        /// </summary>
        public IList<PortletPropertyDto> Properties { get; set; }

        /// <summary>
        /// List of provided queries (can be deleted)
        /// </summary>
        public IList<QueryDto> Queries { get; set; }

        /// <summary>
        /// List of provided workflows (can be deleted)
        /// </summary>
        public IList<WorkflowDto> Workflows { get; set; }
    }
}
