/*
 * Request for POST /portal that identifies a tab by its TabId.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/portal", "POST")]
    public class PortalRequest
    {
        public int TabId { get; set; }
    }
}
