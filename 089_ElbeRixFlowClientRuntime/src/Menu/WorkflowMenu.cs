/*
 * Builds a menu from its configuration. Root items become uncategorized items, and each category
 * gets a translated title plus its items; all items are created through WorkflowMenuItem.Create.
 * The visible list is filtered once at construction, so later visibility changes are not reflected
 * in it. Inboxes added through IncludeUncategorizedInbox go to the front of both lists. AllItems,
 * AllStartableWorkflows and AllIconStrings are recomputed on each enumeration.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    using ElbeRix.Flow.Client;
    using ElbeRix.Flow.Communication.DC;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class WorkflowMenu
    {
        private readonly List<WorkflowMenuItem> uncategorized;
        private readonly List<WorkflowMenuItem> visibleUncategorized;
        private readonly List<Category> categories;

        public static WorkflowMenu Create(SharedMenuConfiguration configuration, IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver, IThemeColorProvider themeColorProvider, ICommonTrinketsAccessor commonTrinketsAccessor)
        {
            return new WorkflowMenu(configuration, jobStateAccessor, translationResolver, themeColorProvider, commonTrinketsAccessor);
        }
        private WorkflowMenu(SharedMenuConfiguration configuration, IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver, IThemeColorProvider themeColorProvider, ICommonTrinketsAccessor commonTrinketsAccessor)
        {
            this.Title = translationResolver.Translate(configuration.Title);
            this.Identifier = configuration.Identifier;
            // Missing root items produce an empty list, so later inserts and filtering still work.
            this.uncategorized = configuration.RootItems?.Select(i => WorkflowMenuItem.Create(i, jobStateAccessor, translationResolver, themeColorProvider, commonTrinketsAccessor)).ToList() ?? new List<WorkflowMenuItem>();
            // A snapshot of IsVisible taken now. Items that become visible or hidden later keep
            // their original membership.
            this.visibleUncategorized = uncategorized.Where(i => i.IsVisible).ToList();
            // Missing categories are treated as none. ToList creates each Category object once
            // here, rather than on every read of Categories.
            this.categories = CreateCategories(configuration.Categories ?? Enumerable.Empty<SharedMenuCategory>(), translationResolver, jobStateAccessor, themeColorProvider, commonTrinketsAccessor).ToList();
        }

        private static IEnumerable<Category> CreateCategories(IEnumerable<SharedMenuCategory> dtos, ITranslationResolver translationResolver, IMenuJobStateAccessor jobStateAccessor, IThemeColorProvider themeColorProvider, ICommonTrinketsAccessor commonTrinketsAccessor)
        {
            return from c in dtos
                   select new Category(
                       title: translationResolver.Translate(c.Title),
                       items: from i in c.Items
                              select WorkflowMenuItem.Create(i, jobStateAccessor, translationResolver, themeColorProvider, commonTrinketsAccessor)
                   );
        }

        internal void IncludeUncategorizedInbox(Inbox inbox)
        {
            // Inserts at index 0 of both lists without checking the inbox's IsVisible. The inbox
            // is listed first even when it holds no workflows.
            this.uncategorized.Insert(0, inbox);
            this.visibleUncategorized.Insert(0, inbox);
        }

        public string Title { get; private set; }

        public Guid Identifier { get; private set; }

        public IReadOnlyList<WorkflowMenuItem> UncategorizedItems => uncategorized;

        public IReadOnlyList<WorkflowMenuItem> VisibleUncategorizedItems => visibleUncategorized;

        public IReadOnlyList<Category> Categories => categories;

        /// <summary>
        /// Uncategorized items come first, including inserted inboxes, followed by each category's
        /// items in category order.
        /// </summary>
        public IEnumerable<WorkflowMenuItem> AllItems => UncategorizedItems.Concat(Categories.SelectMany(c => c.Items));

        public IEnumerable<StartableWorkflow> AllStartableWorkflows => AllItems.OfType<StartableWorkflow>();

        /// <summary>
        /// Flattens every item's icon strings; duplicates are not removed.
        /// </summary>
        public IEnumerable<string> AllIconStrings => AllItems.SelectMany(i => i.AllIconStrings);

        public override string ToString()
        {
            return Title;
        }
    }
}
