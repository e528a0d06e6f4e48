/*
 * Body for POST /portalToFlowHome, carrying a single portal endpoint string.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/portalToFlowHome", "POST")]
    public class PortalToFlowHomeRequest
    {
        public String PortalEndpoint { get; set; }
    }

}
