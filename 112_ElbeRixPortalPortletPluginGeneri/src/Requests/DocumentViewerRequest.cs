/*
 * POST body for /plugins/genericDocumentViewer. It combines the data source query fields from its
 * base DTO with the names of the result columns that hold the content, MIME type or file name, and
 * a fallback MIME type.
 */
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Requests
{
    /// <summary>
    ///     The document execution helper DTO.
    /// </summary>
    /// <seealso cref="ElbeRix.Portal.DTO.DataSource.DataSourceExecutionDto" />
    [Route("/plugins/genericDocumentViewer", "POST")]
    public class DocumentViewerRequest : PaginableDataSourceExecutionDto
    {
        /// <summary>
        /// Required; when it is null or empty the service returns 204 before running any query.
        /// </summary>
        public string DataColumnName { get; set; }
        public string MimeTypeColumnName { get; set; }
        public string DefaultMimeType { get; set; }
        /// <summary>
        /// When set, it takes priority over MimeTypeColumnName and DefaultMimeType.
        /// </summary>
        public string FileNameColumn { get; set; }
    }
}
