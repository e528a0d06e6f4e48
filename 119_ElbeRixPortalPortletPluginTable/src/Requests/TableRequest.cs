/*
 * POST body for fetching a page of table rows. It adds the UI culture name to the paginated
 * execution fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Portal.PortletPlugin.Table.Requests
{
    [Route("/plugins/table", "POST")]
    public class TableRequest : PaginableDataSourceExecutionDto
    {
        public string CurrentUICulture { get; set; }
    }
}
