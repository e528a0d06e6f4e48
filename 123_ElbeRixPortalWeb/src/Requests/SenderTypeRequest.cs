/*
 * Request for POST /senderType carrying the PortletType whose senders are listed.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/senderType", "POST")]
    public class SenderTypeRequest
    {
        public string PortletType { get; set; }
    }
}
