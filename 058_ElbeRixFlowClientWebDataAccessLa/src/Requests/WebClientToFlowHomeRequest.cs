/*
 * Body for POST /webClientToFlowHome, carrying a single web client endpoint string.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/webClientToFlowHome", "POST")]
    public class WebClientToFlowHomeRequest
    {
        public String WebClientEndpoint { get; set; }
    }
}
