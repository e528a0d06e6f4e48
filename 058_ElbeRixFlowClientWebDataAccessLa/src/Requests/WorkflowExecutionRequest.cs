/*
 * Body for POST /workflows/workflowExecution. It names a workflow and an execution type as
 * strings, flags whether the call is a user action, and carries both plain execution parameters
 * and table-and-operation parameters.
 */
using System;
using NServiceKit.ServiceHost;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.WorkflowExecution;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/workflows/workflowExecution", "POST")]
    public class WorkflowExecutionRequest
    {
        public String WorkflowId { get; set; }
        public String WorkflowExecutionType { get; set; }
        public bool IsUserAction { get; set; }
        public ExecutionParameters Data { get; set; }
        public ExecutionTableAndOperationParameters TableOperationParameters { get; set; }
    }
}
