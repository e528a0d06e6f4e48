/*
 * Holds one menu entry, either a workflow item or an inbox configuration; ItemIdentifier prefers
 * the workflow item's identifier and otherwise reads the inbox configuration's.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedDesignerMenuItem
    {
        public SharedInboxConfiguration InboxConfigurationOrNull { get; set; }
        public SharedFlowMenuWorkflowItem WorkflowItemOrNull { get; set; }
        public Guid ItemIdentifier { get { return WorkflowItemOrNull != null ? WorkflowItemOrNull.ItemIdentifier : InboxConfigurationOrNull.Identifier; } }
    }
}
