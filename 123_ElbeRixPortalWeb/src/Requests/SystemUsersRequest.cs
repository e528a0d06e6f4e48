/*
 * Empty request DTO matched to GET /systemUsers, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/systemUsers", "GET")]
    public class SystemUsersRequest
    {
    }
}
