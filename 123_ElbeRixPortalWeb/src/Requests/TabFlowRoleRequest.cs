/*
 * Request for /tabFlowRole/{Id} on any verb, with the Id bound from the path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/tabFlowRole/{Id}")]
    public class TabFlowRoleRequest
    {
        public int Id { get; set; }
    }
}
