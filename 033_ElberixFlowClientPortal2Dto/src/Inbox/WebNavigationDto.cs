/*
 * Holds an execution's movement and status flags and an optional linked workflow identity;
 * WebExecutionStateDto inherits them.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class WebNavigationDto
{
    public bool CanMoveForward { get; set; }
    public bool CanMoveBack { get; set; }
    public bool IsCompleted { get; set; }
    public bool IsOnHold { get; set; }
    public string? LinkedWorkflowIdentity { get; set; }
}
