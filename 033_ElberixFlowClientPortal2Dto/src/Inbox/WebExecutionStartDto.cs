/*
 * Pairs a job identity with a workflow header when an execution starts.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class WebExecutionStartDto
{
    public string JobIdentity { get; set; }
    public WebWorkflowHeaderDto WorkflowHeader { get; set; }
}
