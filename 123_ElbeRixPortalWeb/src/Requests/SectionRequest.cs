/*
 * Request for GET or DELETE /section/{Id}, with the Id bound from the path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/section/{Id}", "GET DELETE")]
    public class SectionRequest
    {
        public int Id { get; set; }
    }
}
