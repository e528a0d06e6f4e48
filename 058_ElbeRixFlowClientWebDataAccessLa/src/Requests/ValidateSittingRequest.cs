/*
 * Empty DTO bound to GET /validateSitting, with no parameters.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/validateSitting", "GET")]
    public class ValidateSittingRequest
    {
    }
}
