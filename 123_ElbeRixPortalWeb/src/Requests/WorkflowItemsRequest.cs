/*
 * Empty DTO bound to GET /workflows; carries no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/workflows", "GET")]
    public class WorkflowItemsRequest
    {
    }
}
