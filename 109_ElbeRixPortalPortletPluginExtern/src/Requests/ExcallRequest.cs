/*
 * Empty request type that routes POST /excall to the service; the handler reads the raw request
 * instead.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.Requests
{
    [RouteAttribute("/excall", "POST")]
    public class ExcallRequest
    {
    }
}
