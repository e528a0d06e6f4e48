/*
 * Menu entry wrapping a workflow item or an inbox configuration. ItemIdentifier takes the workflow
 * item's identifier first, otherwise the inbox's, which must then be non-null.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedDesignerMenuItem
    {
        public SharedInboxConfiguration InboxConfigurationOrNull { get; set; }
        public SharedFlowMenuWorkflowItem WorkflowItemOrNull { get; set; }
        public Guid ItemIdentifier => WorkflowItemOrNull?.ItemIdentifier ?? InboxConfigurationOrNull.Identifier;
    }
}
