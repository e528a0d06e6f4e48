/*
 * Request for GET or DELETE /pc/{Id}, with the Id bound from the path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/pc/{Id}", "GET DELETE")]
    public class PortletContainerRequest
    {
        public int Id { get; set; }
    }
}
