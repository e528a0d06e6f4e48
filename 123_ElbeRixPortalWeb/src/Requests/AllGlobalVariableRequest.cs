/*
 * Request for GET /globalVariable; Id has no route placeholder, so it can only come from the query
 * string or body.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/globalVariable", "GET")]
    public class AllGlobalVariableRequest
    {
        public int Id { get; set; }
    }
}
