/*
 * Empty request DTO matched to POST /installation, carrying no fields.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/installation", "POST")]
    public class InstallationRequest
    {
    }
}
