/*
 * Pairs a job identity with the header of its workflow.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class ExecutionStart
    {
        public string JobIdentity { get; set; }
        
        public WorkflowHeader WorkflowHeader { get; set; }
    }
}
