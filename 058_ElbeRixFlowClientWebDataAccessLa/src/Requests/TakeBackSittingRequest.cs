/*
 * Empty DTO bound to GET /takeBackSitting, with no fields.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/takeBackSitting", "Get")]
    public class TakeBackSittingRequest
    {
    }
}
