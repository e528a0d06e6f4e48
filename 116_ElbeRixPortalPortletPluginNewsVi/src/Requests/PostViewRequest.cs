/*
 * Carries the route id, which is appended to the storage service's post URL.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Requests
{
    [Route("/plugins/getNewsViewer/{Id}", "GET")]
    public class PostViewRequest
    {
        public int Id { get; set; }
    }
}
