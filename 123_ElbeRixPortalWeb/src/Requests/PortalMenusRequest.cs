/*
 * Empty request DTO matched to GET /plugins/portalMenus, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/plugins/portalMenus", "GET")]
    public class PortalMenusRequest
    {

    }
}
