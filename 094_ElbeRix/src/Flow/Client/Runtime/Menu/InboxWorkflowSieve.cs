/*
 * Wraps one shared sieve definition. It decides whether a handed-over execution or a seed belongs
 * to the inbox, and builds the menu entry for an accepted item. Expression texts are parsed once
 * in the constructor. An absent text becomes null, which means no filtering for inclusion, and
 * false or no date for the entry fields. Every check and build evaluates against a trinket space
 * that chains the item's own values ahead of common session values. Failures while computing
 * starred, important and timestamp are turned into defaults, but filter, title and description
 * evaluation have no such guard.
 */
using System;
using System.IO;
using System.Text;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication.DC.DataStructures;
using ElbeRix.Flow.Engine.Runtime.Private;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    internal class InboxWorkflowSieve
    {
        private readonly FlowScriptExpression filterExpression;
        private readonly FlowScriptExpression starringExpression;
        private readonly FlowScriptExpression importanceExpression;
        private readonly FlowScriptExpression  timeStampExpression;
        private readonly LocalizedTemplateString titleTemplate;
        private readonly LocalizedTemplateString descriptionTemplate;
        private readonly SharedInboxWorkflowSieve sieve;

        internal InboxWorkflowSieve(SharedInboxWorkflowSieve sieve)
        {
            this.sieve = sieve;
            // Parsed here once and reused for every execution and seed evaluated later; empty or
            // null texts give null.
            this.filterExpression = CreateExpressionOrNull(sieve.FilterExpression);
            this.starringExpression = CreateExpressionOrNull(sieve.StarringExpression);
            this.importanceExpression = CreateExpressionOrNull(sieve.ImportanceExpression);
            this.timeStampExpression = CreateExpressionOrNull(sieve.TimeStampExpression);
            this.titleTemplate = sieve.TitleTemplate.ToLocalizedTemplateString();
            // The description template is optional, while the title template is converted
            // unconditionally.
            this.descriptionTemplate = sieve.DescriptionTemplate == null ? null : sieve.DescriptionTemplate.ToLocalizedTemplateString();
        }

        internal SieveType SieveType
        {
            get{ return sieve.Type;}
        }

        public Guid WorkflowIdentity
        {
            get{ return sieve.WorkflowIdentity;}
        }

        public bool ShouldInclude(ExecutionInfo execution, RuntimeSession session)
        {
            // A sieve handles only one kind of item: handover sieves reject seeds and seed sieves
            // reject executions. In ConfiguredInbox, therefore, an item can only be matched by
            // sieves of its own kind.
            if (sieve.Type != SieveType.Handover)
                return false;

            // The workflow identity is checked before the filter, so the filter is evaluated only
            // for executions of this sieve's workflow.
            if (execution.Shared.WorkflowHeader.Identity != sieve.WorkflowIdentity)
                return false;

            // Without a filter expression, every execution of the workflow is included.
            if (filterExpression != null && !filterExpression.EvaluateTruthiness(CreateTrinketSpace(execution, session)))
                return false;

            return true;
        }

        public bool ShouldInclude(ExecutionSeed execution, RuntimeSession session)
        {
            if (sieve.Type != SieveType.Seed)
                return false;

            if (execution.WorkflowHeader.Identity != sieve.WorkflowIdentity)
                return false;

            // Unlike the execution check, the seed trinket space is not wrapped in
            // PermissiveTrinketSpace.
            if (filterExpression != null && !filterExpression.EvaluateTruthiness(CreateTrinketSpace(execution, session)))
                return false;

            return true;
        }

        internal SharedWorkflowHeader PublishedWorkflowHeaderOrNull
        {
            // Reads and writes pass straight through to the shared sieve object, so a value set
            // here is seen by anything else holding that object.
            get{ return sieve.CurrentVersionHeaderOrNull;}
            set{ sieve.CurrentVersionHeaderOrNull = value;}
        }

        public ResumableWorkflow CreateResumableWorkflow(ExecutionInfo execution, RuntimeSession session)
        {
            var userName = execution.Shared.LastUserFullName;
            // Adds a "fromUser" value holding the last user's full name, or an empty string when
            // none is known; seed entries get no such value.
            var additionalTrinkets = CreateTrinketSpace(execution, session).With("fromUser", new StringTrinket(userName ?? String.Empty));

            var title = titleTemplate.ResolveToString(additionalTrinkets, session.LanguageCode);
            // A missing template or a null result both yield an empty description.
            var description = (descriptionTemplate == null ? null : descriptionTemplate.ResolveToString(additionalTrinkets, session.LanguageCode)) ?? string.Empty;
            var starred = TryEvaluateTruthiness(starringExpression, additionalTrinkets);
            var important = TryEvaluateTruthiness(importanceExpression, additionalTrinkets);
            // Falls back to the execution's creation date when there is no timestamp expression,
            // when evaluation throws, or when the result does not convert to a date.
            var timestamp = TryEvaluateToDate(timeStampExpression, additionalTrinkets) ?? execution.Shared.CreationDate;

            return new ResumableHandedOverWorkflow(execution, title, description, starred, important, timestamp, session);
        }

        public ResumableWorkflow CreateResumableWorkflow(ExecutionSeed execution, RuntimeSession session)
        {
            var trinkets = CreateTrinketSpace(execution, session);

            var title = titleTemplate.ResolveToString(trinkets, session.LanguageCode);
            var description = (descriptionTemplate == null ? null : descriptionTemplate.ResolveToString(trinkets, session.LanguageCode)) ?? string.Empty;
            var starred = TryEvaluateTruthiness(starringExpression, trinkets);
            var important = TryEvaluateTruthiness(importanceExpression, trinkets);
            // Seeds fall back to the current local time, so without a usable timestamp expression
            // the entry carries the time it was built.
            var timestamp = TryEvaluateToDate(timeStampExpression, trinkets) ?? DateTime.Now;

            return new ResumableSeedWorkflow(execution, title, description, starred, important, timestamp, session);
        }

        private static ITrinketSpace CreateTrinketSpace(ExecutionInfo execution, RuntimeSession session)
        {
            // The application package id is looked up from the workflow version and feeds the
            // common environment values.
            var appId = session.GetApplicationPackageId(execution.WorkflowHeader.Version);
            // The execution's public properties come first in the chain, ahead of the common
            // trinkets; the permissive wrapper is applied only for executions.
            return new PermissiveTrinketSpace( new ChainedTrinketSpace(execution.PublicProperties, CommonTrinkets.Create(new FlowSessionEnvironmentInformationSupplier(session.FlowSession, appId))));
        }

        private static ITrinketSpace CreateTrinketSpace(ExecutionSeed execution, RuntimeSession session)
        {
            var appId = session.GetApplicationPackageId(execution.WorkflowHeader.Version);
            return new ChainedTrinketSpace(execution.SeedTrinkets, CommonTrinkets.Create(new FlowSessionEnvironmentInformationSupplier(session.FlowSession, appId)));
        }

        private static bool TryEvaluateTruthiness(FlowScriptExpression expression, ITrinketSpace trinkets)
        {
            try
            {
                // A missing expression and any exception both give false, so a broken starring or
                // importance expression simply leaves the flag off.
                if (expression == null)
                    return false;

                return expression.EvaluateTruthiness(trinkets);
            }
            catch
            {
                return false;
            }
        }

        private static DateTime? TryEvaluateToDate(FlowScriptExpression expression, ITrinketSpace trinkets)
        {
            try
            {
                if (expression == null)
                    return null;

                var trinket = expression.Evaluate(trinkets);
                // Only results convertible to a date trinket produce a value; anything else gives
                // null, letting the caller apply its fallback.
                if (TrinketConvert.CanConvert<DateTimeTrinket>(trinket))
                    return TrinketConvert.Convert<DateTimeTrinket>(trinket).Value;

                return null;
            }
            catch
            {
                return null;
            }            
        }

        private FlowScriptExpression CreateExpressionOrNull(string expr)
        {
            if (String.IsNullOrEmpty(expr))
                return null;

            // The text is parsed as a template and reduced to a single expression.
            return TemplateString.Parse(expr).ToSingleExpression();
        }
    }
}
