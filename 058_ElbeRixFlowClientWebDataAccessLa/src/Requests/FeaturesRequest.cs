/*
 * Empty DTO that only binds GET /featureFlags and carries no parameters.
 */
using NServiceKit.FluentValidation;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/featureFlags", "GET")]
    public class FeaturesRequest
    {
    }
}
