/*
 * GET route that binds its path segment to ExecutionIdentity for a handover.
 */
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/handover/{ExecutionIdentity}", "GET")]
    public class HandoverWorkflowRequest
    {
        public String ExecutionIdentity { get; set; }
    }
}
