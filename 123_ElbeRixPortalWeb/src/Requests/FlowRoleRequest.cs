/*
 * Request for /flowRole; no verb is given, so the route accepts any method.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/flowRole")]
    public class FlowRoleRequest
    {
    }
}
