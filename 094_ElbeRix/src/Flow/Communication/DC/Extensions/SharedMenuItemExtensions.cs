/*
 * Classifies a menu item as workflow or inbox by whether the matching reference is non-null. The
 * two checks are independent.
 */
namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedMenuItemExtensions
    {
        public static bool IsWorkflow(this SharedMenuItem item)
        {
            return item.WorkflowHeaderOrNull != null;
        }

        public static bool IsInbox(this SharedMenuItem item)
        {
            return item.InboxOrNull != null;
        }
    }
}
