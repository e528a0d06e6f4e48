/*
 * Request for GET /tabViewer/{Id}, with the Id bound from the path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/tabViewer/{Id}", "GET")]
    public class TabViewerRequest
    {
        public int Id { get; set; }
    }
}
