/*
 * Empty request for GET /customUserProperties, answered by CustomPropertiesStackService.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/customUserProperties", "GET")]
    public class CustomUserPropertiesRequest
    {
    }
}
