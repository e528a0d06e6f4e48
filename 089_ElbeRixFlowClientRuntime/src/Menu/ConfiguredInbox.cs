/*
 * Builds an inbox from a shared configuration. Sieves decide which executions and seeds belong to
 * it and turn them into resumable workflows. The public Fill runs the execution pass, then the
 * seed pass, then recomputes the theme colors. Both passes share one caching trinkets accessor and
 * the ordered workflows collection. Each pass replaces only its own kind of workflow.
 */
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	public class ConfiguredInbox : Inbox
	{
		private readonly SharedInboxConfiguration configuration;

		/// <summary>
		/// One sieve per configured sieve, in configuration order; that order decides which sieve
		/// wins when several accept the same item.
		/// </summary>
		private readonly List<InboxWorkflowSieve> sieves;
		private readonly ITranslationResolver translationResolver;
		private readonly IThemeColorProvider themeColorProvider;
		private readonly ICommonTrinketsAccessor commonTrinketsAccessor;
		private readonly IMenuJobStateAccessor jobStateAccessor;
		/// <summary>
		/// Keyed by each workflow's Identifier and kept in insertion order, so it serves both the
		/// string indexer and the list view.
		/// </summary>
		private readonly OrderedKeyValueCollection<string, ResumableWorkflow> workflows = new OrderedKeyValueCollection<string, ResumableWorkflow>();

		public ConfiguredInbox(SharedInboxConfiguration configuration,
			ITranslationResolver translationResolver,
			IThemeColorProvider themeColorProvider,
			ICommonTrinketsAccessor commonTrinketsAccessor,
			IMenuJobStateAccessor jobStateAccessor)
		{
			this.translationResolver = translationResolver;
			this.configuration = configuration;
			this.themeColorProvider = themeColorProvider;
			this.commonTrinketsAccessor = commonTrinketsAccessor;
			this.jobStateAccessor = jobStateAccessor;
			this.sieves = configuration.Sieves.Select(w => new InboxWorkflowSieve(w, translationResolver)).ToList();
		}

		public override IReadOnlyList<ResumableWorkflow> ResumableWorkflows
		{
			get { return workflows; }
		}

		public override ResumableWorkflow this[string key]
		{
			get { return workflows[key]; }
		}

		internal IEnumerable<InboxWorkflowSieve> Sieves { get { return sieves; } }

		public override bool CatchesSeeds
		{
			get
			{
				// Reports true as soon as one sieve has type Seed, and false when there are no
				// sieves.
				return Sieves.Any(s => s.SieveType == SieveType.Seed);
			}
		}

		public override Guid Identifier
		{
			get { return configuration.Identifier; }
		}

		public override string Title
		{
			get { return translationResolver.Translate(configuration.Title); }
		}

		public override string Color
		{
			get { return themeColorProvider.HexColorCodeForIndexOrEmpty(configuration.ColorIndex); }
		}

		public override string IconString
		{
			get { return configuration.IconString; }
		}

		public override string Description
		{
			get { return translationResolver.Translate(configuration.Description); }
		}

		/// <summary>
		/// Uses the configured palette color when the provider returns one, and falls back to the
		/// base default when the result is null, empty or whitespace.
		/// </summary>
		public override string ThemeColor
		{
			get
			{
				var colorCode = themeColorProvider.HexColorCodeForIndexOrEmpty(configuration.ColorIndex);
				if (String.IsNullOrWhiteSpace(colorCode))
				{
					return base.ThemeColor;
				}
				return colorCode;
			}
		}

		/// <summary>
		/// For each execution, picks the first sieve whose ShouldInclude accepts it and drops
		/// executions no sieve accepts. An accepted execution reuses the workflow already held for
		/// its handover identity, which keeps that object's identity across refills. Otherwise the
		/// sieve creates a new workflow.
		/// </summary>
		private async Task Fill(IEnumerable<ExecutionInfo> executions, ICommonTrinketsAccessor commonTrinketsAccessor)
		{
			List<ResumableWorkflow> resumableWorkflows =
				(await (await executions.SelectAsync(async ex => new { Execution = ex, Sieve = await sieves.FirstOrDefaultAsync(s => s.ShouldInclude(ex, commonTrinketsAccessor)) }))
				.Where(x => x.Sieve != null)
				.SelectAsync(async x =>
				{
					var existing = GetHandedOverWorkflowOrNull(x.Execution.HandoverIdentity);
					if (existing != null)
					{
						return existing;
					}
					else
					{
						return await x.Sieve.CreateResumableWorkflow(x.Execution, jobStateAccessor, commonTrinketsAccessor);
					}
				})).ToList();

			// Clears every handed-over workflow, including ones no longer present in the
			// executions, then appends the rebuilt list; seed workflows are left untouched.
			workflows.RemoveAll(w => w is ResumableHandedOverWorkflow);
			workflows.AddRange(resumableWorkflows.Select(w => w.Identifier), resumableWorkflows);
		}


		/// <summary>
		/// Works the same way as the execution pass, but matches existing seed workflows by the
		/// pair of seed key and workflow header identity.
		/// </summary>
		private async Task Fill(IEnumerable<ExecutionSeed> seeds, ICommonTrinketsAccessor commonTrinketsAccessor)
		{
			List<ResumableWorkflow> resumableWorkflows =
				(await (await seeds.SelectAsync(async seed => new { Seed = seed, Sieve = await sieves.FirstOrDefaultAsync(s => s.ShouldInclude(seed, commonTrinketsAccessor)) }))
				.Where(x => x.Sieve != null)
				.SelectAsync(async x =>
				{
					var existing = GetSeededWorkflowOrNull(x.Seed.Key, x.Seed.WorkflowHeader.Identity);
					if (existing != null)
					{
						return existing;
					}
					else
					{
						return await x.Sieve.CreateResumableWorkflow(x.Seed, jobStateAccessor, commonTrinketsAccessor);
					}
				})).ToList();

			// Only seed workflows are replaced here, so the handed-over workflows added by the
			// execution pass survive.
			workflows.RemoveAll(w => w is ResumableSeedWorkflow);
			workflows.AddRange(resumableWorkflows.Select(w => w.Identifier), resumableWorkflows);
		}

		/// <summary>
		/// The order matters: both passes must finish before UpdateThemeColors, which reads the
		/// complete workflow list.
		/// </summary>
		public async Task Fill(IEnumerable<ExecutionInfo> executions, IEnumerable<ExecutionSeed> seeds)
		{
			// A fresh cache per call means trinket spaces are shared across both passes but never
			// carried over into the next Fill.
			var cache = new CachingCommonTrinketsAccessor(commonTrinketsAccessor);
			await Fill(executions, cache);
			await Fill(seeds, cache);
			UpdateThemeColors();
		}
	}
}
