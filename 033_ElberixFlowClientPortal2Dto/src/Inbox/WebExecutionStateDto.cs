/*
 * Adds job, history and cancel state to the navigation flags of WebNavigationDto. Both removed-id
 * lists start empty rather than null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class WebExecutionStateDto : WebNavigationDto
{
    public string? JobIdentity { get; set; }
    public string? OldestReachableHistoryStepId { get; set; }
    public bool CanCancel { get; set; }
    public List<string> RemovedHistoryStepIds { get; set; } = new();
    public List<string> RemovedPinnedStepIds { get; set; } = new();
}
