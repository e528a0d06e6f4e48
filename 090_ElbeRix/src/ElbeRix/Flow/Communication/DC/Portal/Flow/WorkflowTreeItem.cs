/*
 * Node of a portal workflow tree, holding kind flags, publish state, a header and child nodes.
 * IsUserWorkflow is always the negation of IsMachineWorkflow, so every node counts as exactly one
 * of the two.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Flow
{
  public class WorkflowTreeItem
  {
    public string Id { get; set; }

    public string Name { get; set; }
    public bool IsMachineWorkflow { get; set; }

    public bool IsUserWorkflow => !IsMachineWorkflow;

    public bool IsPublished { get; set; }
    public bool IsDataSourceWorkflow { get; set; }

    public bool IsDataSourceWithPagingAndFilteringWorkflow { get; set; }

    public SharedWorkflowHeader WorkflowHeader { get; set; }

    public bool IsMenu { get; set; }

    public List<WorkflowTreeItem> Children { get; set; }
  }
}
