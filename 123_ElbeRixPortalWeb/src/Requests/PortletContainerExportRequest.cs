/*
 * Request for POST /exportPortletContainers carrying the Ids of the containers to export.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/exportPortletContainers", "POST")]
    public class PortletContainerExportRequest
    {
        public List<int> Ids { get; set; }
    }
}
