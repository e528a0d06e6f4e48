/*
 * Empty DTO bound to GET /logout, with no fields.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/logout", "GET")]
    public class LogoutRequest
    {
    }

}
