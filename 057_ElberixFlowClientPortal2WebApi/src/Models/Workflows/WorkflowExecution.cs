/*
 * Workflow run request with an identity, a data string and a type string.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class WorkflowExecution
    {
        public string WorkflowIdentity { get; set; }
        
        public string Data { get; set; }
        
        public string Type { get; set; }
    }
}
