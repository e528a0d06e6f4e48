/*
 * Holds every menu built from the configurations, plus one default inbox that gathers executions
 * no configured inbox claims. FillAllInboxes is the central step. It fills the configured inboxes
 * first and passes the leftovers to the default inbox. If that inbox then has entries, it is
 * placed at the front of the first menu. The remaining members are queries over all menus and
 * inboxes: they find resumable entries, gather headers and push updated headers into startable
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public class WorkflowMenuCollection
    {
        /// <summary>
        /// Parsed into the fixed identity given to the default inbox.
        /// </summary>
        private const string DEFAULT_INBOX_ID = "0f6b2252-92bc-49a6-ac66-a5e76ef89134";

        private readonly List<WorkflowMenu> menus;
        private readonly OmnivoreInbox defaultInbox;

        public static WorkflowMenuCollection Empty(RuntimeSession session)
        {
            return new WorkflowMenuCollection(Enumerable.Empty<WorkflowMenu>(), CreateDefaultInbox(session, true));
        }

        public static WorkflowMenuCollection Create(IEnumerable<SharedMenuConfiguration> configurations, RuntimeSession session)
        {
            var menus = configurations.Select(c => WorkflowMenu.Create(c, session)).ToArray();
            // True when no item in any menu is an Inbox. For example, two menus holding only
            // startable workflows give true, so the default inbox takes the Inbox translation
            // rather than Uncategorized.
            var isOnlyInbox = !menus.Any(m => m.AllItems.OfType<Inbox>().Any());
            return new WorkflowMenuCollection(menus, CreateDefaultInbox(session, isOnlyInbox));
        }

        internal bool HasSeedInboxes
        {
            get { return this.AllInboxes.Any(i => i.CatchesSeeds); }
        }

        internal IEnumerable<InboxWorkflowSieve> AllSieves
        {
            get { return this.AllInboxes.OfType<ConfiguredInbox>().SelectMany(i => i.Sieves); }
        }

        internal IEnumerable<SharedWorkflowHeader> AllSeededExecutionHeaders
        {
            // Only seed sieves count. Sieves without a published header are dropped, and headers
            // that share an identity are kept once.
            get { return this.AllSieves.Where(s => s.SieveType == SieveType.Seed).Select(s => s.PublishedWorkflowHeaderOrNull).Where(h => h != null).Distinct(h => h.Identity); }
        }

        internal void UpdateWorkflowHeader(SharedWorkflowHeader header)
        {
            // The matches are materialized before any header changes. Every matching entry across
            // all menus gets the new header.
            var allMatching = this.AllStartableWorkflows.Where(s => s.SharedWorkflowHeader.Identity == header.Identity).ToArray();
            foreach (var w in allMatching)
            {
                w.Update(header);
            }
        }

        private WorkflowMenuCollection(IEnumerable<WorkflowMenu> menus, OmnivoreInbox defaultInbox)
        {
            this.menus = menus.ToList();
            this.defaultInbox = defaultInbox;
        }

        public Inbox UncategorizedInbox
        {
            get { return this.defaultInbox; }
        }

        public bool ShouldShowUncategorizedInbox
        {
            get { return this.defaultInbox.ResumableWorkflows.Any(); }
        }

        internal void FillAllInboxes(IEnumerable<ExecutionInfo> executionInfos, IEnumerable<ExecutionSeed> executionSeeds)
        {
            // The configured inboxes must be filled first, because the leftover filter below asks
            // them which handovers they already hold.
            this.AllConfiguredInboxes.ForEach(i => i.Fill(executionInfos, executionSeeds));

            // The query is evaluated only when enumerated. Seeds are not passed on, so only the
            // configured inboxes receive seeds.
            var remaining = executionInfos.Where(e => !this.AllConfiguredInboxes.Any(i => i.ContainsHandedOverWorkflow(e.HandoverIdentity)));
            this.defaultInbox.Fill(remaining);

            // This is checked after filling, so the default inbox joins a menu only when it holds
            // resumable workflows.
            if (this.ShouldShowUncategorizedInbox)
                this.menus.FirstOrDefault().Do(m => m.IncludeUncategorizedInbox(this.defaultInbox));
        }

        private static OmnivoreInbox CreateDefaultInbox(RuntimeSession session, bool isOnlyInbox)
        {
            string text = isOnlyInbox ? session.FlowSession.Translations.Inbox : session.FlowSession.Translations.Uncategorized;
            return new OmnivoreInbox(text, "inbox", System.ParseAssistant.ParseGuid(DEFAULT_INBOX_ID), session);
        }

        internal ResumableSeedWorkflow FindResumableSeedWorkflowOrNull(System.Guid workflowIdentity, string seedKey)
        {
            // Both the workflow identity and the seed key must match. The first hit in inbox order
            // wins, and null is returned when nothing matches.
            return this.AllInboxes.SelectMany(i => i.ResumableWorkflows.OfType<ResumableSeedWorkflow>()).FirstOrDefault(r => r.WorkflowHeader.Identity == workflowIdentity && r.Key == seedKey);
        }

        internal ResumableHandedOverWorkflow FindResumableHandedoverWorkflowOrNull(System.Guid handoverIdentity)
        {
            return this.AllInboxes.SelectMany(i => i.ResumableWorkflows.OfType<ResumableHandedOverWorkflow>()).FirstOrDefault(r => r.HandoverIdentity == handoverIdentity);
        }

        public IEnumerable<WorkflowMenu> Menus
        {
            get { return this.menus; }
        }

        public IEnumerable<Inbox> AllInboxes
        {
            get { return this.AllConfiguredInboxes.Cast<Inbox>().And(this.UncategorizedInbox); }
        }

        internal IEnumerable<ConfiguredInbox> AllConfiguredInboxes
        {
            get { return this.Menus.SelectMany(m => m.AllItems.OfType<ConfiguredInbox>()); }
        }

        public IEnumerable<StartableWorkflow> AllStartableWorkflows
        {
            get { return this.Menus.SelectMany(m => m.AllItems.OfType<StartableWorkflow>()); }
        }

        internal IEnumerable<SharedWorkflowHeader> AllWorkflowHeaders
        {
            get
            {
                // Duplicates are removed by identity and version, so one workflow in two versions stays twice
                // while the same version appears once.
                return this.AllStartableWorkflows.Select(w => w.SharedWorkflowHeader).Concat(this.AllInboxes.SelectMany(i => i.ResumableWorkflows.Select(r => r.WorkflowHeader))).Distinct(w => new { w.Identity, w.Version });
            }
        }

        public bool HasOfflineWorkflows
        {
            // True if any startable workflow or resumable inbox entry has a header that starts in
            // the offline lane.
            get { return this.AllWorkflowHeaders.Any(w => w.StartsInOfflineLane); }
        }
    }
}
