/*
 * Empty request DTO matched to GET /connectors, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/connectors", "GET")]
    public class ConnectorRequest
    {
    }
}
