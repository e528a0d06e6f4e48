/*
 * POST body for the table header route. It adds the UI culture name to the paginated data source
 * execution fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Portal.PortletPlugin.Table.Requests
{
    [Route("/plugins/tableHeader", "POST")]
    public class TableHeaderRequest : PaginableDataSourceExecutionDto
    {
        public string CurrentUICulture { get; set; }
    }
}
