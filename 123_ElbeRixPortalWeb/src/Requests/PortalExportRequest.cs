/*
 * Request for POST /export carrying the list of Ids to export.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/export", "POST")]
    public class PortalExportRequest
    {
        public List<int> Ids { get; set; }
    }
}
