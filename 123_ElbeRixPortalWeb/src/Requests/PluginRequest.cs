/*
 * Empty request DTO matched to GET /plugins, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/plugins", "GET")]
    public class PluginRequest
    {
    }
}
