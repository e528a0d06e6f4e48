/*
 * A menu entry refers to a workflow header or an inbox, and either reference may be null.
 */
namespace ElbeRix.Flow.Communication.DC {
    public class SharedMenuItem {
        public SharedWorkflowHeader WorkflowHeaderOrNull { get; set; }
        public SharedInboxConfiguration InboxOrNull { get; set; }
    }
}
