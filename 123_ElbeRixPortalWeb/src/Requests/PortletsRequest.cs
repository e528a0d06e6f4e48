/*
 * Request for POST /plugins/portlets carrying a list of PortletIds.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/plugins/portlets", "POST")]
    public class PortletsRequest
    {
        public List<int> PortletIds { get; set; }
    }
}
