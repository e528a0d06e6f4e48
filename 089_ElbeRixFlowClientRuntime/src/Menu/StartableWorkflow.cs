/*
 * A menu item that starts a workflow from its header. Update swaps in a new header, and every
 * property reads the current header when accessed, so title and description are translated again
 * on each read.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    using System;
    using System.Collections.Generic;
    using ElbeRix.Flow.Communication.DC;

    public class StartableWorkflow : WorkflowMenuItem
    {
        private readonly IMenuJobStateAccessor jobStateAccessor;
        private readonly ITranslationResolver translationResolver;

        public StartableWorkflow(SharedWorkflowHeader workflowHeader, IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver)
        {
            this.WorkflowHeader = workflowHeader;
            this.jobStateAccessor = jobStateAccessor;
            this.translationResolver = translationResolver;
        }

        private SharedWorkflowHeader WorkflowHeader { get; set; }

        internal void Update(SharedWorkflowHeader newHeader) => this.WorkflowHeader = newHeader;

        internal SharedWorkflowHeader SharedWorkflowHeader => this.WorkflowHeader;

        public string ThemeColor => this.WorkflowHeader.ThemeColor;

        public override string IconString => this.WorkflowHeader.IconIdentifier;

        /// <summary>
        /// Visible only when the header allows starting without parameters.
        /// </summary>
        public override bool IsVisible => this.WorkflowHeader.CanBeStartedWithoutParameters;

        /// <summary>
        /// Checks running state by workflow identity alone, not by any particular execution.
        /// </summary>
        public bool IsRunning => jobStateAccessor.IsWorkflowRunning(this.WorkflowHeader.Identity);

        public Guid Identity => this.WorkflowHeader.Identity;
        public Guid Version => this.WorkflowHeader.Version;

        public override string Title => translationResolver.Translate(this.WorkflowHeader.Title);

        public override string Description => translationResolver.Translate(this.WorkflowHeader.Description);

        /// <summary>
        /// Yields exactly one icon string: the header's icon identifier.
        /// </summary>
        public override IEnumerable<string> AllIconStrings
        {
            get
            {
                yield return this.WorkflowHeader.IconIdentifier;
            }
        }
    }
}
