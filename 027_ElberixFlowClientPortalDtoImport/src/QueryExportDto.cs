using System;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// A query a portlet uses to fetch data.
    /// </summary>
    public class QueryExportDto
    {
        /// <summary>
        /// Property for Key.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Property for QueryText.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Property for DataConnector.
        /// </summary>
        public string ConnectorName { get; set; }

        /// <summary>
        /// Property for PortletIdent.
        /// </summary>
        public int PortletId { get; set; }

        /// <summary>
        /// Property for DataSourceType.
        /// </summary>
        /// <value>Must be either of these:
        /// Query|Workflow|LovText|LovValue|Number|HEL|Other
        /// </value>
        public string DataSourceType { get; set; }
    }
}
