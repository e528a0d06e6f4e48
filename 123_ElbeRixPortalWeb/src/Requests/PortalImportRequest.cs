/*
 * Empty request DTO matched to POST /import, carrying no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/import", "POST")]
    public class PortalImportRequest
    {
    }
}
