/*
 * Builds one menu from a shared menu configuration. The title is translated to the session
 * language, and the root items become the uncategorized list. Each configured category becomes a
 * Category with its translated title and its items, and every item is created through
 * WorkflowMenuItem.Create. The lists are fixed at construction, except that the collection may
 * later push the default inbox onto the front of the uncategorized list. The aggregate properties
 * are lazy queries, so they see that insertion.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public class WorkflowMenu
    {
        private readonly SharedMenuConfiguration configuration;
        private readonly List<WorkflowMenuItem> uncategorized;
        private readonly List<Category> categories;

        public static WorkflowMenu Create(SharedMenuConfiguration configuration, RuntimeSession session)
        {
            return new WorkflowMenu(configuration, session);
        }

        private WorkflowMenu(SharedMenuConfiguration configuration, RuntimeSession session)
        {
            this.configuration = configuration;
            this.Title = configuration.Title.GetTranslationOrNull(session.LanguageCode) ?? "";
            // Missing root items or categories yield empty lists instead of null, so the aggregate
            // properties can enumerate without checks.
            this.uncategorized = configuration.RootItems?.Select(i => WorkflowMenuItem.Create(i, session)).ToList() ??
                                 new List<WorkflowMenuItem>();
            this.categories = configuration.Categories?.Select(c => new Category(
                c.Title.GetTranslationOrNull(session.LanguageCode) ?? "",
                c.Items.Select(i => WorkflowMenuItem.Create(i, session))
                )).ToList() ?? new List<Category>();
        }

        internal void IncludeUncategorizedInbox(Inbox inbox)
        {
            // Inserting at index 0 puts the inbox first in UncategorizedItems and thereby in
            // AllItems. The explicit cast throws if the inbox is not a WorkflowMenuItem.
            this.uncategorized.Insert(0, (WorkflowMenuItem)inbox);
        }

        public SharedMenuConfiguration SharedMenuConfiguration
        {
            get { return this.configuration; }
        }

        public System.Guid Identifier
        {
            get { return this.configuration.Identifier; }
        }

        public IEnumerable<WorkflowMenuItem> UncategorizedItems
        {
            get { return this.uncategorized; }
        }

        public IEnumerable<Category> Categories
        {
            get { return this.categories; }
        }

        public IEnumerable<WorkflowMenuItem> AllItems
        {
            // Uncategorized items come first, followed by each category's items in category order.
            get { return this.UncategorizedItems.Concat(this.Categories.SelectMany(c => c.Items)); }
        }

        public IEnumerable<StartableWorkflow> AllStartableWorkflows
        {
            get { return this.AllItems.OfType<StartableWorkflow>(); }
        }

        public IEnumerable<string> AllIconStrings
        {
            get { return this.AllItems.SelectMany(i => i.AllIconStrings); }
        }

        public string Title { get; private set; }

        public override string ToString()
        {
            return this.Title;
        }
    }
}
