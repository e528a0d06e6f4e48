/*
 * Request for GET or DELETE /tab/{Id}, with the Id bound from the path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/tab/{Id}", "GET DELETE")]
    public class TabRequest
    {
        public int Id { get; set; }
    }
}
