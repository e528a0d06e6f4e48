/*
 * Request for POST /command carrying the PortletType used to filter outbox commands.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/command", "POST")]
    public class CommandRequest
    {
        public string PortletType { get; set; }
    }
}
