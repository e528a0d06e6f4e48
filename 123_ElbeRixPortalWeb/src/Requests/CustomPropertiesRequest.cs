/*
 * Empty request for GET /customProperties, answered by CustomPropertiesStackService.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/customProperties", "GET")]
    public class CustomPropertiesRequest
    {
    }
}
