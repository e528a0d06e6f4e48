/*
 * Empty request DTO matched to POST /importPortlets, carrying no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/importPortlets", "POST")]
    public class ImportPortletsRequest
    {
    }
}
