/*
 * Empty request DTO matched to GET /isAlive, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/isAlive", "GET")]
    public class IsAliveRequest
    {
    }
}
