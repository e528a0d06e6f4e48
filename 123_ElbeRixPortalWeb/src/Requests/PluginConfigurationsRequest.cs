/*
 * Empty request DTO matched to GET /pluginsConfigurations, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/pluginsConfigurations", "GET")]
    public class PluginConfigurationsRequest
    {
    }
}
