/*
 * Empty request DTO matched to GET /portletBase, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/portletBase", "GET")]
    public class PortletBaseRequest
    {
    }
}
