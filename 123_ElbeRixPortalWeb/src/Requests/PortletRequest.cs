/*
 * Request for GET or DELETE /portlet/{Id}, with an optional wildcard ShouldReset segment bound to
 * a bool.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/portlet/{Id}/{ShouldReset*}", "DELETE GET")]
    public class PortletRequest
    {
        public int Id { get; set; }
        public bool ShouldReset { get; set; }
    }
}
