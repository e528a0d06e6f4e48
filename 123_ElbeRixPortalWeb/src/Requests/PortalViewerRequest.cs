/*
 * Request for POST /portalViewer that identifies a tab by its TabId.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/portalViewer", "POST")]
    public class PortalViewerRequest
    {
        public int TabId { get; set; }
    }
}
