/*
 * Empty request DTO matched to GET /obsoletePlugins, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/obsoletePlugins", "GET")]
    public class PluginObsoleteRequest
    {
    }
}
