/*
 * Body for POST /getWorkflowHeaders, carrying an array of workflow IDs.
 */
using System;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/getWorkflowHeaders", "POST")]
    public class GetWorkflowHeaders
    {
        public String[] WorkflowIds { get; set; }
    }
}
