/*
 * Request to execute a workflow by id and execution type, with a user-action flag, start
 * parameters and table-and-operation parameters.
 */
using Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Execution
{
    public class ExecutionWorkflowModel
    {
        public string WorkflowId { get; set; }

        public string WorkflowExecutionType { get; set; }

        public bool IsUserAction { get; set; }

        public ExecutionParameters Data { get; set; }

        public ExecutionTableAndOperationParameters TableOperationParameters { get; set; }
    }
}
