/*
 * Empty DTO bound to GET /logo, with no parameters.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;


namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/logo", "GET")]
    public class SharedLogoRequest
    {
    }
}
