/*
 * Enumerates the items of a menu configuration, and filters them by item kind using the IsWorkflow
 * and IsInbox checks. It also gathers every workflow identity that the menu refers to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedMenuConfigurationExtensions
    {
        /// <summary>
        /// Lazily yields root items first, then the items of each category in order.
        /// </summary>
        public static IEnumerable<SharedMenuItem> AllItems(this SharedMenuConfiguration menu)
        {
            return menu.RootItems.Concat(menu.Categories.SelectMany(c => c.Items));
        }

        public static IEnumerable<SharedMenuItem> AllWorkflowItems(this SharedMenuConfiguration menu)
        {
            return menu.AllItems().Where(i => i.IsWorkflow());
        }

        public static IEnumerable<SharedMenuItem> AllInboxItems(this SharedMenuConfiguration menu)
        {
            return menu.AllItems().Where(i => i.IsInbox());
        }

        public static IEnumerable<Guid> AllWorkflowIdentities(this SharedMenuConfiguration menu)
        {
            //make sure each Guid is unique
            var listOfWorkflowIDs = new List<Guid>();
            // Workflow items contribute their header identity; inbox items contribute the identity
            // of each of their sieves.
            listOfWorkflowIDs.AddRange(menu.AllWorkflowItems().Select(i => i.WorkflowHeaderOrNull.Identity));
            listOfWorkflowIDs.AddRange(menu.AllInboxItems().Select(i => i.InboxOrNull).SelectMany(i => i.Sieves.Select(s => s.WorkflowIdentity)));
            return listOfWorkflowIDs.Distinct();
        }
    }
}
