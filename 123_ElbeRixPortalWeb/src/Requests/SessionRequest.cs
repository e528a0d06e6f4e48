/*
 * Request for POST /session carrying a single Token string.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/session", "POST")]
    public class SessionRequest
    {
        public string Token { get; set; }
    }
}
