/*
 * Keeps a client-side cache of menu configurations and edits them through a remote admin server.
 * Every server call runs through an ExceptionHandlerBus inside a root time measurement, so
 * failures arrive as default results rather than exceptions and surface as false or null.
 * ReloadMenuConfigurations replaces the cache. The move and offset methods change the cached lists
 * in place and then send the whole menu back through SaveConfiguration. Methods that look up a
 * menu by identifier expect a successful reload to have filled the cache first.
 */
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Admin
{
    public class MenuConfigurationSession : IMenuConfigurationSession
    {
        private readonly IFlowSession flowSession;
        /// <summary>
        /// Keyed by each configuration's Identifier; it is replaced as a whole on reload and never
        /// merged.
        /// </summary>
        private Dictionary<Guid, SharedFlowMenuConfiguration> _menuConfigurations = new Dictionary<Guid, SharedFlowMenuConfiguration>();
        private IMenuConfigurationAdminServer<Guid> menuConfigurationAdminServer;
        private ExceptionHandlerBus<IMenuConfigurationAdminServer<Guid>> serverBus;

        public MenuConfigurationSession(IFlowSession flowSession, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            this.flowSession = flowSession;
            this.menuConfigurationAdminServer = new Remote.RemoteMenuConfigurationAdminServer(flowSession.FlowClient.CreateRemoteChannel(), flowSession.FlowClient.Serializer);
            this.serverBus = new ExceptionHandlerBus<IMenuConfigurationAdminServer<Guid>>(menuConfigurationAdminServer, flowSession.Translations, exceptionHandlerServerServerBusState);
        }

        public IEnumerable<SharedFlowMenuConfiguration> MenuConfigurations => this._menuConfigurations.Values;

        public SharedFlowMenuConfiguration GetMenuConfigurationOrNull(Guid identifier)
        {
            if (this._menuConfigurations.TryGetValue(identifier, out var menu))
            {
                return menu;
            }
            return null;
        }

        /// <summary>
        /// Replaces both the server and its bus, so later calls go to bypassServer and report to
        /// serverBusState; the cache is kept.
        /// </summary>
        public void BypassServer(IMenuConfigurationAdminServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState)
        {
            this.menuConfigurationAdminServer = bypassServer;
            this.serverBus = new ExceptionHandlerBus<IMenuConfigurationAdminServer<Guid>>(menuConfigurationAdminServer, flowSession.Translations, serverBusState);
        }

        public async Task<bool> ReloadMenuConfigurations(bool silentFailure)
        {
            // A null result covers both a handled failure and a null reply, and either way the
            // cache is left as it was. silentFailure suppresses prompts for errors other than
            // session errors.
            var result = await RootTimeMeasurement.MeasureAsync(m => this.serverBus.TryCallAsync((s, measure) => s.GetMenuConfigurations(this.flowSession.SittingKey), m, silentFailure));
            if (result == null)
                return false;

            // ToDictionary throws if two configurations share an Identifier; the old cache then
            // stays in place.
            this._menuConfigurations = result.ToDictionary(m => m.Identifier);

            return true;
        }

        public IEnumerable<SharedDesignerMenuItem> GetAllItems(Guid menuIdentifier)
        {
            // Root items come first, then each category's items in category order; an unknown menu
            // gives an empty list.
            var result = new List<SharedDesignerMenuItem>();

            var menu = this.GetMenuConfigurationOrNull(menuIdentifier);
            if (menu == null)
                return result;

            result.AddRange(menu.RootItems);
            result.AddRange(menu.Categories.SelectMany(c => c.Items));

            return result;
        }

        public async Task<bool> SaveConfiguration(SharedFlowMenuConfiguration menuConfiguration)
        {
            var result = await RootTimeMeasurement.MeasureAsync(m => this.serverBus.TryCallAsync((s, measure) => s.SaveMenuConfiguration(flowSession.SittingKey, menuConfiguration), m));

            // A default result from a handled failure counts as not saved.
            return result == true;
        }

        /// <summary>
        /// Resolves to null after a handled failure; the cache is not updated here.
        /// </summary>
        public Task<bool?> RemoveMenuConfiguration(Guid menuConfigurationIdentifier)
        {
            return RootTimeMeasurement.MeasureAsync(m => this.serverBus.TryCallAsync((s, measure) => s.RemoveMenuConfiguration(flowSession.SittingKey, menuConfigurationIdentifier), m));
        }

        /// <summary>
        /// Resolves to null after a handled failure, and the fetched configuration is not stored in
        /// the cache.
        /// </summary>
        public Task<SharedFlowMenuConfiguration> GetMenuConfiguration(Guid menuConfigurationIdentifier)
        {
            return RootTimeMeasurement.MeasureAsync(m => this.serverBus.TryCallAsync((s, measure) => s.GetMenuConfiguration(flowSession.SittingKey, menuConfigurationIdentifier), m));
        }
        /// <summary>
        /// Throws NullReferenceException if the menu is not cached and InvalidOperationException if
        /// the category is not in it. An out-of-range offset throws from MoveItemInCollection
        /// before anything is changed or saved.
        /// </summary>
        public Task<bool> OffsetCategory(Guid menuIdentifier, Guid categoryIdentifier, int offset)
        {
            var menu = this.GetMenuConfigurationOrNull(menuIdentifier);
            var category = menu.Categories.First(c => c.Identifier == categoryIdentifier);
            MoveItemInCollection(menu.Categories, category, offset);

            return this.SaveConfiguration(menu);
        }

        public Task<bool> OffsetStartItem(Guid menuIdentifier, Guid menuWorkflowItemIdentifier, int offset)
        {
            // Searches the root and every category of the cached menu; First throws if the item is
            // missing.
            var menu = this.GetAllItems(menuIdentifier).First(x => x.ItemIdentifier == menuWorkflowItemIdentifier);
            return this.OffsetStartItem(menuIdentifier, menu, offset);
        }

        private Task<bool> OffsetStartItem(Guid menuIdentifier, SharedDesignerMenuItem menuWorkflowItem, int offset)
        {
            var menu = this.GetMenuConfigurationOrNull(menuIdentifier);
            // The item was taken from these same lists by GetAllItems, so one of the two branches
            // holds it.
            if (menu.RootItems.Contains(menuWorkflowItem))
            {
                MoveItemInCollection(menu.RootItems, menuWorkflowItem, offset);
            }
            else
            {
                var category = menu.Categories.First(c => c.Items.Contains(menuWorkflowItem));
                var items = category.Items;
                MoveItemInCollection(items, menuWorkflowItem, offset);
            }

            return this.SaveConfiguration(menu);
        }

        /// <summary>
        /// Moves a category item to index 0 of the following category, or a root item to index 0 of
        /// the first category. Example: with categories [X,Y], an item in X goes to the top of Y.
        /// An item in the last category has no next category, and the indexer throws
        /// ArgumentOutOfRangeException; so does a root item in a menu with no categories.
        /// </summary>
        public Task<bool> MoveToTopOfNextCategory(Guid menuItemIdentifier, SharedFlowMenuConfiguration menuConfiguration)
        {
            var categoryOfItem = menuConfiguration.Categories.FirstOrDefault(x => x.Items.Any(y => y.ItemIdentifier == menuItemIdentifier));

            if (categoryOfItem != null)
            {
                var itemToMove = categoryOfItem.Items.First(x => x.ItemIdentifier == menuItemIdentifier);

                var indexOfCategory = menuConfiguration.Categories.IndexOf(categoryOfItem) + 1;
                var nextCategory = menuConfiguration.Categories[indexOfCategory];
                // Removal and insertion happen only after both categories are found, so a failed
                // lookup leaves the lists unchanged.
                categoryOfItem.Items.Remove(itemToMove);
                nextCategory.Items.Insert(0, itemToMove);
            }
            else
            {
                // Root item
                SharedDesignerMenuItem itemToMove = menuConfiguration.RootItems.First(i => i.ItemIdentifier == menuItemIdentifier);
                var firstCategory = menuConfiguration.Categories[0];
                menuConfiguration.RootItems.Remove(itemToMove);
                firstCategory.Items.Insert(0, itemToMove);
            }

            return this.SaveConfiguration(menuConfiguration);
        }

        /// <summary>
        /// Unlike the move to the next category, the item is appended to the end of the previous
        /// category, or to the end of the root items when it sits in the first category. Example:
        /// with categories [X,Y], an item in Y ends up last in X, and an item in X becomes the last
        /// root item. A root item is not accepted here; First throws.
        /// </summary>
        public Task<bool> MoveItemToPreviousCategory(System.Guid menuItemIdentifier, SharedFlowMenuConfiguration menuConfiguration)
        {
            var categoryOfItem = menuConfiguration.Categories.First(x => x.Items.Any(y => y.ItemIdentifier == menuItemIdentifier));
            SharedDesignerMenuItem itemToMove = categoryOfItem.Items.First(i => i.ItemIdentifier == menuItemIdentifier);
            int indexOfCategory = menuConfiguration.Categories.IndexOf(categoryOfItem) - 1;

            if (indexOfCategory < 0)
            {
                // Root item
                categoryOfItem.Items.Remove(itemToMove);
                menuConfiguration.RootItems.Add(itemToMove);
            }
            else
            {
                categoryOfItem.Items.Remove(itemToMove);
                menuConfiguration.Categories[indexOfCategory].Items.Add(itemToMove);
            }

            return this.SaveConfiguration(menuConfiguration);
        }

        /// <summary>
        /// The new index is taken before removal, so offset counts positions in the list as it was;
        /// for [A,B,C] moving A by 1 gives index 1 and [B,A,C]. An index past the end after removal
        /// throws before the list is changed.
        /// </summary>
        private static void MoveItemInCollection<T>(System.Collections.Generic.List<T> collection, T itemToMove, int offset)
        {
            // Locks the list instance so that concurrent moves through this method on the same
            // list do not interleave removal and insertion.
            lock (collection)
            {

                var oldIndex = collection.IndexOf(itemToMove);
                var newIndex = oldIndex + offset;
                // The upper bound drops by one when the item is present, because the list is one
                // shorter after removal. Example: in [A,B,C], moving C by 1 gives 3 > 2 and
                // throws. An absent item has oldIndex -1: Remove does nothing and Insert adds it
                // at offset - 1.
                if (newIndex < 0 || newIndex > collection.Count - (oldIndex >= 0 ? 1 : 0))
                    throw new ArgumentOutOfRangeException(nameof(offset));
                collection.Remove(itemToMove);
                collection.Insert(newIndex, itemToMove);
            }
        }

        /// <summary>
        /// Matches by the workflow item's ItemIdentifier.
        /// </summary>
        public Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menuConfig, SharedFlowMenuWorkflowItem sharedFlowMenuWorkflowItem)
        {
            Guid itemIdentifier = sharedFlowMenuWorkflowItem.ItemIdentifier;
            return GetCategoryIdentifier(menuConfig, itemIdentifier);
        }

        /// <summary>
        /// An inbox item is matched by its Identifier against the menu items' ItemIdentifier.
        /// </summary>
        public Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menuConfig, ElbeRix.Flow.Communication.DC.SharedInboxConfiguration inboxItem)
        {
            Guid itemIdentifier = inboxItem.Identifier;
            return GetCategoryIdentifier(menuConfig, itemIdentifier);
        }

        /// <summary>
        /// Guid.Empty marks a root item, and an item found in neither the root nor any category
        /// throws. Root items are checked first, so an identifier present in both places reports
        /// the root.
        /// </summary>
        private Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menuConfig, Guid itemIdentifier)
        {
            if (menuConfig.RootItems.Any(i => i.ItemIdentifier == itemIdentifier))
                return Guid.Empty;
            var category = menuConfig.Categories.FirstOrDefault(c => c.Items.Any(i => i.ItemIdentifier == itemIdentifier));
            if (category != null)
                return category.Identifier;
            else
                throw new InvalidOperationException("Missing category.");
        }
    }
}
