/*
 * Lists every handed-over execution it is given, with no sieve or expression involved. Fill
 * replaces the contents. Each execution becomes a ResumableHandedOverWorkflow keyed by its
 * handover identity string, titled by its translated task name, timestamped with its creation
 * date, and never starred or important. The inbox is visible only while it holds at least one
 * entry.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class OmnivoreInbox : Inbox
    {
        private readonly string title;
        private readonly Guid identifier;
        private readonly string iconString;
        /// <summary>
        /// Keyed by each entry's Identifier, the handover identity as a string. Both the indexer
        /// and ResumableWorkflows read this collection.
        /// </summary>
        private readonly OrderedKeyValueCollection<string, ResumableWorkflow> workflows;
        private readonly ITranslationResolver translationResolver;
        private readonly IMenuJobStateAccessor jobStateAccessor;

        public OmnivoreInbox(string title, string iconString, Guid identifier, IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver)
        {
            this.title = title;
            this.identifier = identifier;
            this.iconString = iconString;
            this.translationResolver = translationResolver;
            this.jobStateAccessor = jobStateAccessor;

            this.workflows = new OrderedKeyValueCollection<string, ResumableWorkflow>();
        }

        public override Guid Identifier => this.identifier;

        public override string Title => title;

        public override string IconString => iconString;

        public override string Description => "";

        /// <summary>
        /// Uses ThemeColor from the Inbox base, which this class does not set.
        /// </summary>
        public override string Color => this.ThemeColor;

        public override bool IsVisible => ResumableWorkflows.Any();

        public override IReadOnlyList<ResumableWorkflow> ResumableWorkflows => workflows;

        public override ResumableWorkflow this[string key] => workflows[key];

        /// <summary>
        /// Uses the translated task name, falling back to the calculated process identity when the
        /// translation is null or empty.
        /// </summary>
        private string DisplayNameForExecution(Communication.DC.SharedExecutionInfo shared) => translationResolver.Translate(shared.TaskName).IfNullOrEmpty(shared.CalculatedProcessIdentity);

        public void Fill(IEnumerable<ExecutionInfo> executions)
        {
            // Clearing first makes repeated Fill calls replace the list instead of accumulating
            // entries.
            this.workflows.Clear();

            foreach (var execution in executions)
            {
                var attributes = new ResumableWorkflowAttributes(
                    title: this.DisplayNameForExecution(execution.Shared),
                    description: null,
                    isStarred: false,
                    isImportant: false,
                    timeStamp: execution.Shared.CreationDate);

                var resumableWorkflow = new ResumableHandedOverWorkflow(execution, attributes, jobStateAccessor);

                this.workflows.Add(resumableWorkflow.Identifier, resumableWorkflow);
            }
        }
    }
}
