/*
 * Request for POST /getPushEvents carrying a single DeviceId string.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/getPushEvents", "POST")]
    public class PushEventWithParamsRequest
    {
        public string DeviceId { get; set; }
    }
}
