/*
 * GET route that binds its path segment to the ExecutionIdentity to resume.
 */
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/resume/{ExecutionIdentity}", "GET")]
    public class ResumeWorkflowRequest
    {
        public String ExecutionIdentity { get; set; }
    }
}
