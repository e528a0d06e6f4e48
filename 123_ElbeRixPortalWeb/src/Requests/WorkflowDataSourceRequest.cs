/*
 * Parameterless GET /dataSourceWorkflows; the same path as the items request without the flag
 * segment.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/dataSourceWorkflows", "GET")]
    public class WorkflowDataSourceRequest
    {
    }
}
