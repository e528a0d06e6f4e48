/*
 * Request for POST /exportPortlets carrying the Ids of the portlets to export.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/exportPortlets", "POST")]
    public class PortletExportRequest
    {
        public List<int> Ids { get; set; }
    }
}
