/*
 * Decides whether a handed-over execution or an execution seed belongs to one configured inbox
 * sieve, and builds the menu entry for those that do. The constructor parses the sieve's optional
 * expression strings once, leaving null for empty ones, and converts the title and description
 * templates. ShouldInclude checks the sieve type, then the workflow identity, then the optional
 * filter expression. The filter is evaluated against a trinket space that chains the execution's
 * own values with the common trinkets of its application package. CreateResumableWorkflow builds
 * the same kind of trinket space, computes title, description, starring, importance and timestamp
 * in CalculateAttributes, and wraps the execution in a resumable entry.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    using System.Threading.Tasks;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Engine.Scripting;
    using ElbeRix.Flow.Engine.Text;
    using ElbeRix.Flow.Engine.Extensions;
    using System;
    using ElbeRix.Flow.Engine.Runtime.Data;

    internal class InboxWorkflowSieve
    {
        /// <summary>
        /// Null when the sieve has no filter string. ShouldInclude then accepts every execution of
        /// the matching type and workflow.
        /// </summary>
        private readonly FlowScriptExpression filterExpression;
        private readonly FlowScriptExpression starringExpression;
        private readonly FlowScriptExpression importanceExpression;
        /// <summary>
        /// Null when the sieve has no timestamp string. CalculateAttributes then always uses the
        /// caller's fallback time.
        /// </summary>
        private readonly FlowScriptExpression timeStampExpression;
        private readonly LocalizedTemplateString titleTemplate;
        private readonly LocalizedTemplateString descriptionTemplate;

        private readonly SharedInboxWorkflowSieve sieve;
        private readonly ITranslationResolver translationResolver;
        
        internal InboxWorkflowSieve(SharedInboxWorkflowSieve sieve, ITranslationResolver translationResolver)
        {            
            this.sieve = sieve;
            this.translationResolver = translationResolver;

            this.filterExpression = CreateExpressionOrNull(sieve.FilterExpression);
            this.starringExpression = CreateExpressionOrNull(sieve.StarringExpression);
            this.importanceExpression = CreateExpressionOrNull(sieve.ImportanceExpression);
            this.timeStampExpression = CreateExpressionOrNull(sieve.TimeStampExpression);
            this.titleTemplate = sieve.TitleTemplate.ToLocalizedTemplateString();
            // The description template is converted only when present. Otherwise
            // descriptionTemplate stays null and is handed to Translate as it is.
            this.descriptionTemplate = sieve.DescriptionTemplate?.ToLocalizedTemplateString();
        }

        internal SieveType SieveType => sieve.Type;

        public Guid WorkflowIdentity => sieve.WorkflowIdentity;

        /// <summary>
        /// Evaluates whether an execution should be shown in this SharedInboxWorkflowSieve.
        /// </summary>
        /// <param name="execution">Execution to test.</param>
        /// <param name="commonTrinketsAccessor">Application-independent Trinkets</param>
        /// <returns>True, if the sieve applies to the given execution.</returns>
        public async Task<bool> ShouldInclude(ExecutionInfo execution, ICommonTrinketsAccessor commonTrinketsAccessor)
        {                        
            // Only Handover sieves apply to handed-over executions. A Seed sieve rejects every
            // ExecutionInfo, even one of its own workflow.
            if (sieve.Type != SieveType.Handover)
                return false;

            if (execution.Shared.WorkflowHeader.Identity != sieve.WorkflowIdentity)
                return false;

            // With no filter, every handover of this workflow is included. Exceptions thrown while
            // evaluating a filter are not caught here, so they reach the caller.
            if (filterExpression == null)
                return true;

            // short circuits on non-applicable sieve:
            if (!(await filterExpression
                .EvaluateTruthiness(
                    CreateTrinketSpace(execution, commonTrinketsAccessor, execution.WorkflowHeader.ApplicationPackageID))))
                return false;

            return true;
        }

        /// <summary>
        /// Evaluates whether an execution should be shown in this SharedInboxWorkflowSieve.
        /// </summary>
        /// <param name="execution">Execution seed to test.</param>
        /// <param name="commonTrinketsAccessor">Application-independent Trinkets</param>
        /// <returns>True, if the sieve applies to the given execution seed.</returns>
        public async Task<bool> ShouldInclude(ExecutionSeed execution, ICommonTrinketsAccessor commonTrinketsAccessor)
        {
            // Mirrors the ExecutionInfo overload: only Seed sieves accept seeds.
            if (sieve.Type != SieveType.Seed)
                return false;

            if (execution.WorkflowHeader.Identity != sieve.WorkflowIdentity)
                return false;

            if (filterExpression == null)
                return true;

            if (!(await filterExpression
                .EvaluateTruthiness(
                    CreateTrinketSpace(execution, commonTrinketsAccessor, execution.WorkflowHeader.ApplicationPackageID))))
                return false;

            return true;
        }

        /// <summary>
        /// Translates the title and description without a guard, so translation errors propagate.
        /// Starring, importance and timestamp are guarded and fall back quietly. The fallback is a
        /// delegate so it is invoked only when no usable date results. For example, a timestamp
        /// expression that yields a number, not a date, gives null, and fallbackTimeStamp() is
        /// used.
        /// </summary>
        private async Task<ResumableWorkflowAttributes> CalculateAttributes(ITrinketSpace trinketSpace, Func<DateTime> fallbackTimeStamp)
        {    
            string title = await translationResolver.Translate(titleTemplate, trinketSpace);

            string description = await translationResolver.Translate(descriptionTemplate, trinketSpace);

            bool starred = await TryEvaluateTruthiness(starringExpression, trinketSpace);

            bool important = await TryEvaluateTruthiness(importanceExpression, trinketSpace);

            DateTime timestamp = await TryEvaluateToDate(timeStampExpression, trinketSpace)
                ?? fallbackTimeStamp();

            return new ResumableWorkflowAttributes(title, description, starred, important, timestamp);
        }

        /// <summary>
        /// Reads and writes straight through to the wrapped sieve object, so a set changes that
        /// shared object rather than a copy held here.
        /// </summary>
        internal SharedWorkflowHeader PublishedWorkflowHeaderOrNull
        {
            get => sieve.CurrentVersionHeaderOrNull;
            set => sieve.CurrentVersionHeaderOrNull = value;
        }

        /// <summary>
        /// Create a resumable workflow instance for a workflow execution.
        /// </summary>
        /// <param name="execution">Workflow execution to create a resumable workflow for.</param>
        /// <returns>Newly created resumable workflow, decorating the given execution info.</returns>
        public async Task<ResumableWorkflow> CreateResumableWorkflow(ExecutionInfo execution, IMenuJobStateAccessor jobStateAccessor, ICommonTrinketsAccessor commonTrinketsAccessor)
        {
            // Adds a fromUser trinket holding the last user's full name, or an empty string when
            // there is none. Templates that reference fromUser still resolve in that case.
            const string FROM_USER = "fromUser";

            var lastUserFullName = execution.Shared.LastUserFullName;
            var trinketSpace = CreateTrinketSpace(execution, commonTrinketsAccessor, execution.WorkflowHeader.ApplicationPackageID)
                .With(FROM_USER, StringTrinket.Create(lastUserFullName ?? string.Empty));

            // Handed-over entries fall back to the shared execution's creation date.
            var attributes = await CalculateAttributes(trinketSpace, () => execution.Shared.CreationDate);

            return new ResumableHandedOverWorkflow(execution, attributes, jobStateAccessor);
        }

        /// <summary>
        /// Create a resumable workflow instance for a workflow execution seed.
        /// </summary>
        /// <param name="execution">Execution seed to create a resumable workflow for.</param>
        /// <returns>Newly created resumable workflow, decorating the given execution.</returns>
        public async Task<ResumableWorkflow> CreateResumableWorkflow(ExecutionSeed execution, IMenuJobStateAccessor jobStateAccessor, ICommonTrinketsAccessor commonTrinketsAccessor)
        {
            var trinketSpace = CreateTrinketSpace(execution, commonTrinketsAccessor, execution.WorkflowHeader.ApplicationPackageID);

            // Seeds fall back to the current local date at midnight, so a seed's fallback
            // timestamp changes from day to day.
            var attributes = await CalculateAttributes(trinketSpace, () => DateTime.Today);

            return new ResumableSeedWorkflow(execution, attributes, jobStateAccessor);
        }
        
        private static ITrinketSpace CreateTrinketSpace(
            ExecutionInfo execution,
            ICommonTrinketsAccessor commonTrinketsAccessor,
            Guid applicationPackageID)
        {
            // The execution's public properties are the first part of the chain and the package's
            // common trinkets the second. Unlike the seed variant, the whole chain is wrapped in
            // PermissiveTrinketSpace.
            return new PermissiveTrinketSpace(new ChainedTrinketSpace(execution.PublicProperties, commonTrinketsAccessor.CreateTrinketSpace(applicationPackageID)));
        }

        private static ITrinketSpace CreateTrinketSpace(
            ExecutionSeed execution,
            ICommonTrinketsAccessor commonTrinketsAccessor,
            Guid applicationPackageID)
        {
            return new ChainedTrinketSpace(execution.SeedTrinkets, commonTrinketsAccessor.CreateTrinketSpace(applicationPackageID));
        }

        /// <summary>
        /// A missing expression or any exception yields false. A broken starring or importance
        /// expression therefore leaves the entry plain instead of failing its creation.
        /// </summary>
        private static async Task<bool> TryEvaluateTruthiness(FlowScriptExpression expression, ITrinketSpace trinkets)
        {
            try
            {
                if (expression == null)
                    return false;

                return await expression.EvaluateTruthiness(trinkets);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when there is no expression, when evaluation throws, or when the result
        /// cannot convert to a DateTimeTrinket. The caller then substitutes its fallback.
        /// </summary>
        private static async ValueTask<DateTime?> TryEvaluateToDate(FlowScriptExpression expression, ITrinketSpace trinkets)
        {
            try
            {
                if (expression == null)
                    return null;

                var trinket = await expression.Evaluate(trinkets);

                if (trinket.CanConvert<DateTimeTrinket>())
                    return trinket.ConvertToDateTimeTrinket().Value;

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Null or empty strings yield null. Anything else is parsed as a template and reduced to a
        /// single expression, and parse errors propagate out of the constructor.
        /// </summary>
        private FlowScriptExpression CreateExpressionOrNull(string expr)
        {
            if (string.IsNullOrEmpty(expr))
                return null;

            return TemplateString.Parse(expr).ToSingleExpression();
        }
    }
}
