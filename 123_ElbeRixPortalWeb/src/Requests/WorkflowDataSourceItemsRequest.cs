/*
 * GET route whose last path segment is bound to IncludeDatasourceItems.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/dataSourceWorkflows/{IncludeDatasourceItems}", "GET")]
    public class WorkflowDataSourceItemsRequest
    {
        public bool IncludeDatasourceItems { get; set; }
    }
}
