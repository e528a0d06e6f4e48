/*
 * Builds an inbox from a shared configuration whose sieves decide which handed-over executions and
 * which seeds it lists. The constructor wraps each configured sieve once. Fill then passes
 * executions and seeds through those sieves. It keeps an existing entry when the handover
 * identity, or the seed key plus workflow identity, matches; otherwise the first accepting sieve
 * builds a new entry. After both kinds are refreshed, the extra theme colors are recomputed from
 * the combined list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.DataStructures;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    internal class ConfiguredInbox : Inbox
    {
        private readonly SharedInboxConfiguration configuration;
        private readonly List<InboxWorkflowSieve> sieves;

        internal ConfiguredInbox(SharedInboxConfiguration configuration, RuntimeSession session)
            : base(session)
        {
            this.configuration = configuration;
            // Sieves are wrapped once, in configuration order; that order matters because Fill
            // uses the first sieve that accepts an item.
            this.sieves = configuration.Sieves.Select(w => new InboxWorkflowSieve(w)).ToList();
        }

        internal IEnumerable<InboxWorkflowSieve> Sieves
        {
            get { return sieves; }
        }

        public override bool CatchesSeeds
        {
            // True when at least one sieve is of the seed type; an inbox with no sieves reports
            // false.
            get { return Sieves.Any(s => s.SieveType == SieveType.Seed); }
        }

        public override Guid Identifier
        {
            get { return configuration.Identifier; }
        }

        public override string Title
        {
            // Falls back to an empty string when no translation exists for the session language,
            // whereas Description may return null.
            get { return configuration.Title.GetTranslationOrNull(Session.LanguageCode) ?? ""; }
        }

        public override string Color
        {
            // Null without a session; otherwise whatever hex code the active theme yields for the
            // configured color index.
            get { return Session == null ? null : Session.FlowSession.ActiveTheme.HexCodeForIndexOrFirstOrEmpty(configuration.ColorIndex); }
        }

        public override string IconString
        {
            get { return configuration.IconString; }
        }

        public override string Description
        {
            get { return configuration.Description.GetTranslationOrNull(Session.LanguageCode); }
        }

        public override string ThemeColor
        {
            get
            {
                var color = Session == null ? null : Session.FlowSession.ActiveTheme.HexCodeForIndexOrFirstOrEmpty(configuration.ColorIndex);

                // A null or blank theme lookup falls back to the base class's default color.
                return !color.IsNullOrWhiteSpace() ? color : base.ThemeColor;
            }
        }

        private void Fill(IEnumerable<ExecutionInfo> executions)
        {
            // Each execution is tried against the sieves in order and dropped if none accepts it.
            // An entry already listed for the same handover identity is reused unchanged; only new
            // executions get a freshly built entry from their matching sieve.
            var filteredBySieves = executions
                                    .Select(ex => new { Execution = ex, Sieve = sieves.FirstOrDefault(s => s.ShouldInclude(ex, Session))})
                                    .Where(x => x.Sieve != null)
                                    .Select(x =>  GetHandedOverWorkflowOrNull(x.Execution.HandoverIdentity) ?? x.Sieve.CreateResumableWorkflow(x.Execution, Session))
                                    .ToList();

            // The new list is built before this removal because the reuse lookup searches the
            // current list. All handed-over entries are then replaced, so entries for vanished
            // executions disappear while seed entries stay untouched.
            resumableWorkflows.RemoveAll(w => w is ResumableHandedOverWorkflow);
            resumableWorkflows.AddRange(filteredBySieves);
        }

        private void Fill(IEnumerable<ExecutionSeed> seeds)
        {
            // Same scheme as for executions, except that reuse is keyed by seed key together with
            // the seed's workflow identity.
            var filteredBySieves = seeds
               .Select(seed => new { Seed = seed, Sieve = sieves.FirstOrDefault(s => s.ShouldInclude(seed, Session)) })
               .Where(x => x.Sieve != null)
               .Select(x => GetSeededWorkflowOrNull(x.Seed.Key, x.Seed.WorkflowHeader.Identity) ?? x.Sieve.CreateResumableWorkflow(x.Seed, Session))
               .ToList();

            // Only seed entries are swapped out; handed-over entries placed by the other overload
            // remain.
            resumableWorkflows.RemoveAll(w => w is ResumableSeedWorkflow);
            resumableWorkflows.AddRange(filteredBySieves);
        }

        internal void Fill(IEnumerable<ExecutionInfo> executions, IEnumerable<ExecutionSeed> seeds)
        {
            // Each overload replaces only its own kind of entry, so both must run before
            // UpdateThemeColors reads the combined list.
            this.Fill(executions);
            this.Fill(seeds);
           
            UpdateThemeColors();
        }
    }
}
