/*
 * Summarizes a workflow for display with its theme, icon, text and user flags. Identity and
 * Version are both Guids, and RolesWhichCanStartWorkflow may be null.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class WebWorkflowHeaderDto
{
    public string ThemeColor { get; set; }
    public string IconIdentifier { get; set; }
    public string Title { get; set; }
    public Guid Identity { get; set; }
    public Guid Version { get; set; }
    public string Description { get; set; }
    public List<string>? RolesWhichCanStartWorkflow { get; set; }
    public bool HasRunningInstance { get; set; }
    public bool IsStarred { get; set; }
    public bool IsImportant { get; set; }
}
