/*
 * Describes one inbox execution: its identifier, title, description, last-accessed time and its
 * workflow header.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class WebExecutionInfoDto
{
    public string Identifier { get; set; }
    public WebWorkflowHeaderDto WorkflowHeader { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public DateTime LastAccessed { get; set; }
}
