/*
 * POST body for the Excel export route: the paginated data source request plus the UI culture name
 * used for translation and formatting.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Portal.PortletPlugin.Table.Requests
{
    [Route("/plugins/action/tableExport", "POST")]
    public class TableExportRequest : PaginableDataSourceExecutionDto
    {
        public string CurrentUICulture { get; set; }
    }
}
