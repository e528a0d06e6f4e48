/*
 * Builds the workflow menus from shared configurations and keeps one default inbox beside them for
 * executions that no configured inbox claims. Create makes a WorkflowMenu per configuration and
 * picks the default inbox's title. FillAllInboxes fills the configured inboxes first, puts the
 * leftover executions into the default inbox, and attaches that inbox to the first menu when it
 * holds anything. The query properties are rebuilt from the current menus on every read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu {
	public class WorkflowMenuCollection {
		private readonly List<WorkflowMenu> menus;
		private readonly OmnivoreInbox defaultInbox;
		private const string DEFAULT_INBOX_ID = "0f6b2252-92bc-49a6-ac66-a5e76ef89134";

		public static WorkflowMenuCollection Empty(IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver, string titleForGenericInbox)
		{
			return new WorkflowMenuCollection(Enumerable.Empty<WorkflowMenu>(), CreateDefaultInbox(jobStateAccessor, translationResolver, titleForGenericInbox));
		}

		public static WorkflowMenuCollection Create(IEnumerable<SharedMenuConfiguration> configurations, IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver, IThemeColorProvider themeColorProvider, ICommonTrinketsAccessor commonTrinketsAccessor, string titleForGenericInbox, string titleForUncategorizedInbox)
		{
			var menus = configurations.Select(c => WorkflowMenu.Create(c, jobStateAccessor, translationResolver, themeColorProvider, commonTrinketsAccessor)).ToList();
			// The default inbox gets the uncategorized title when any menu item is an Inbox. With
			// no configured inboxes it is the only inbox, so it keeps the generic title.
			var showUncategorized = menus.Any(m => m.AllItems.OfType<Inbox>().Any());
			return new WorkflowMenuCollection(menus, CreateDefaultInbox(jobStateAccessor, translationResolver, showUncategorized ? titleForUncategorizedInbox : titleForGenericInbox));
		}

		public WorkflowMenu this[int index] => menus[index];

		/// <summary>
		/// First throws InvalidOperationException when no menu has this identifier.
		/// </summary>
		public WorkflowMenu this[Guid id] => menus.First(m => m.Identifier == id);

		internal bool HasSeedInboxes => AllInboxes.Any(i => i.CatchesSeeds);

		internal IEnumerable<InboxWorkflowSieve> AllSieves => AllInboxes.OfType<ConfiguredInbox>().SelectMany(i => i.Sieves);

		/// <summary>
		/// Keeps only seed sieves whose published header is not null, one per header Identity.
		/// </summary>
		internal IEnumerable<SharedWorkflowHeader> AllSeededExecutionHeaders =>
			AllSieves
				.Where(s => s.SieveType == SieveType.Seed)
				.Select(s => s.PublishedWorkflowHeaderOrNull)
				.Where(h => h != null)
				.Distinct(h => h.Identity);

		internal void UpdateWorkflowHeader(SharedWorkflowHeader header)
		{
			// ToArray collects every match before any Update runs, so the updates never happen
			// while the menu items are still being enumerated.
			foreach (var item in AllStartableWorkflows.Where(s => s.Identity == header.Identity).ToArray())
				item.Update(header);
		}

		private WorkflowMenuCollection(IEnumerable<WorkflowMenu> menus, OmnivoreInbox defaultInbox)
		{
			this.menus = menus.ToList();
			this.defaultInbox = defaultInbox;
		}

		public Inbox UncategorizedInbox => defaultInbox;

		/// <summary>
		/// This turns true only after Fill has put at least one resumable workflow into the default
		/// inbox.
		/// </summary>
		public bool ShouldShowUncategorizedInbox => defaultInbox.ResumableWorkflows.Any();

		public async Task FillAllInboxes(IEnumerable<ExecutionInfo> executionInfos, IEnumerable<ExecutionSeed> executionSeeds)
		{
			// This must finish before the next step, because ContainsHandedOverWorkflow checks
			// what the configured inboxes now hold.
			await AllConfiguredInboxes.ForEachAsync(i => i.Fill(executionInfos, executionSeeds));

			// An execution counts as uncategorized when no configured inbox contains its handover
			// identity. The query is deferred, and it re-enumerates all configured inboxes for
			// each execution.
			var uncategorized = executionInfos.Where(e => !AllConfiguredInboxes.Any(i => i.ContainsHandedOverWorkflow(e.HandoverIdentity)));
			defaultInbox.Fill(uncategorized);

			if (ShouldShowUncategorizedInbox)
			{
				// With no menus, the default inbox is still filled but is attached nowhere.
				menus.FirstOrDefault()?.IncludeUncategorizedInbox(defaultInbox);
			}
		}

		private static OmnivoreInbox CreateDefaultInbox(IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver, string title)
		{
			// The identifier comes from a constant, so every default inbox gets the same Guid.
			return new OmnivoreInbox(title, "inbox", Guid.Parse(DEFAULT_INBOX_ID), jobStateAccessor, translationResolver);
		}

		internal ResumableSeedWorkflow FindResumableSeedWorkflowOrNull(Guid workflowIdentity, string seedKey)
		{
			return AllInboxes
				.SelectMany(i => i.ResumableWorkflows.OfType<ResumableSeedWorkflow>())
				.FirstOrDefault(r => r.WorkflowHeader.Identity == workflowIdentity && r.Key == seedKey);
		}

		internal ResumableHandedOverWorkflow FindResumableHandedoverWorkflowOrNull(Guid handoverIdentity)
		{
			return AllInboxes
				.SelectMany(i => i.ResumableWorkflows.OfType<ResumableHandedOverWorkflow>())
				.FirstOrDefault(r => r.HandoverIdentity == handoverIdentity);
		}

		public IEnumerable<WorkflowMenu> Menus => menus;

		/// <summary>
		/// The default inbox always comes last, after every configured inbox.
		/// </summary>
		public IEnumerable<Inbox> AllInboxes => AllConfiguredInboxes.Cast<Inbox>().And(UncategorizedInbox);

		public IEnumerable<ConfiguredInbox> AllConfiguredInboxes => Menus.SelectMany(m => m.AllItems.OfType<ConfiguredInbox>());

		public IEnumerable<StartableWorkflow> AllStartableWorkflows => Menus.SelectMany(m => m.AllItems.OfType<StartableWorkflow>());

		/// <summary>
		/// De-duplicates by Version rather than Identity, so two versions of one workflow both
		/// appear.
		/// </summary>
		public IEnumerable<SharedWorkflowHeader> AllWorkflowHeaders => 
			AllStartableWorkflows.Select(w => w.SharedWorkflowHeader)
				.Concat(AllInboxes.SelectMany(i => i.ResumableWorkflows.Select(r => r.WorkflowHeader)))
				.Distinct(w => w.Version);

		public bool HasOfflineWorkflows => AllWorkflowHeaders.Any(w => w.StartsInOfflineLane);
	}
}
