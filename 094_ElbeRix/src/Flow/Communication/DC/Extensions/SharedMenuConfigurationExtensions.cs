/*
 * Flattens a menu into its root items followed by every category's items, then narrows that
 * sequence to workflow or inbox entries. The workflow identities are gathered from each workflow
 * item's header and from every sieve of each inbox item, and duplicates are removed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedMenuConfigurationExtensions
    {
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
            var guids = new List<Guid>();
            guids.AddRange(menu.AllWorkflowItems().Select(i => i.WorkflowHeaderOrNull.Identity));
            // An inbox contributes one identity per sieve, so a sieve-less inbox adds nothing. A
            // workflow reached both by a header and by a sieve survives Distinct only once.
            guids.AddRange(menu.AllInboxItems().Select(i => i.InboxOrNull).SelectMany(i => i.Sieves.Select(s => s.WorkflowIdentity)));
            return guids.Distinct();
        }
    }
}
