using ElbeRix.Portal.DTO.DataSource;
using System;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Contains a query to be exported or imported
    /// </summary>
    public class QueryExportDto
    {
        /// <summary>
        /// Original query guid identifier
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// SQL query themselves
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Connector this query is supposed to be linked to. OLD name on export, new one on import
        /// </summary>
        public string ConnectorName { get; set; }

        /// <summary>
        /// Portlet the query was designed for (BeId)
        /// </summary>
        public int PortletId { get; set; }

        /// <summary>
        /// Portlet, LOV, Workflow - linked to plugin
        /// </summary>
        public string DataSourceType { get; set; }
    }
}
