/*
 * Request for GET or DELETE /lov, where Id is a wildcard path segment.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/lov/{Id*}", "GET DELETE")]
    public class LovRequest
    {
        public int Id { get; set; }
    }
}
