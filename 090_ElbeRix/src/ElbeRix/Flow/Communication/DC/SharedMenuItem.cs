/*
 * A menu entry holding an optional workflow header and an optional inbox; either reference may be
 * null.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMenuItem
    {
        public SharedWorkflowHeader WorkflowHeaderOrNull { get; set; }
        public SharedInboxConfiguration InboxOrNull { get; set; }
    }
}
