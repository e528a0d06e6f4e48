/*
 * Names the job to cancel by its identity string.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class WorkflowCancel
    {
        public string JobIdentity { get; set; }
    }
}
