/*
 * Request for POST /exportTabs carrying the Ids of the tabs to export.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/exportTabs", "POST")]
    public class TabExportRequest
    {
        public List<int> Ids { get; set; }
    }
}
