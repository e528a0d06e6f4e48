/*
 * Gives a shared flow menu configuration a fresh identifier and places it in the given folder. It
 * then rewrites the workflow references found in its items, using the dictionary as an old-to-new
 * Guid map. Two kinds of reference are remapped: the server object identifiers of workflow items,
 * and the workflow identities of inbox sieves. References whose Guid is not a dictionary key are
 * left unchanged.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedFlowMenuConfigurationExtensions
    {
        public static void UpdateMenuConfigurationsWithNewIds(this SharedFlowMenuConfiguration menu, Guid defaultFolderIdentifier, System.Collections.Generic.Dictionary<Guid, Guid> dictionary)
        {
            menu.Identifier = Guid.NewGuid();
            menu.FolderIdentifier = defaultFolderIdentifier;

            // Collects the category items and the root items into one list, so that both loops
            // below scan the same set of items.
            var treeItems = menu.Categories.SelectMany(c => c.Items).Union(menu.RootItems).ToList();
            foreach (var item in treeItems.Where(i => i.WorkflowItemOrNull != null).Select(i => i.WorkflowItemOrNull).Where(i => dictionary.Any(kvp => kvp.Key == i.ServerObjectIdentifier)))
            {
                item.ServerObjectIdentifier = dictionary.First(kvp => kvp.Key == item.ServerObjectIdentifier).Value;
            }
            // Each sieve whose workflow identity is a dictionary key is pointed at the mapped
            // Guid.
            foreach (var sieve in treeItems.Where(i => i.InboxConfigurationOrNull != null).SelectMany(i => i.InboxConfigurationOrNull.Sieves).Where(i => dictionary.Any(kvp => kvp.Key == i.WorkflowIdentity)))
            {
                sieve.WorkflowIdentity = dictionary.First(kvp => kvp.Key == sieve.WorkflowIdentity).Value;
            }
        }
    }
}
