/*
 * Classifies a menu item as a workflow or an inbox by checking which of its optional parts is set.
 */
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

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
