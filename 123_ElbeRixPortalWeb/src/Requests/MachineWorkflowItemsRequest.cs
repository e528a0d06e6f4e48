/*
 * Empty request DTO matched to GET /machineWorkflows, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/machineWorkflows", "GET")]
    public class MachineWorkflowItemsRequest
    {
    }
}
