/*
 * Workflow identity plus table parameters passed as one string.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class ExecutionTableParameters
    {
        public string WorkflowIdentity { get; set; }

        public string TableParametersData { get; set; }
    }
}
