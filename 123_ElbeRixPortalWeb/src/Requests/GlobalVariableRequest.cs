/*
 * Request for DELETE /globalVariable/{Id}, with the Id bound from the path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/globalVariable/{Id}", "DELETE")]
    public class GlobalVariableRequest
    {
        public int Id { get; set; }
    }
}
