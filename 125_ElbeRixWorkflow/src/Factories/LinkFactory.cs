/*
 * Builds a Link control for a workflow step from three multilanguage text settings and a plain
 * Type string. CreateAsync narrows each setting to one entry with FirstOrEmpty for the given
 * language codes and resolves that entry against the workflow trinkets and scheduler. Type is
 * copied unchanged. The enter, exit and save-state overrides do nothing, so each CreateAsync call
 * is independent of any earlier lifecycle call.
 */
namespace ElbeRix.Workflow.Factories
{
    using System;
    using System.Threading.Tasks;

    using Connector.Data;

    using Flow.Common.Step.Controls;

    using Language;

    using Variables;

    public class LinkFactory : ControlFactory
    {
        public MultilanguageString LargeText { get => this.largeText; set => this.largeText = value; }
        public MultilanguageString SmallText { get => this.smallText; set => this.smallText = value; }
        public MultilanguageString Uri { get => this.uri; set => this.uri = value; }
        /// <summary>
        /// Copied as-is into the created Link, with no language selection or variable resolution.
        /// </summary>
        public string Type { get; set; }

        #region Overrides of ControlFactory

        /// <summary>
        /// Has no body, so entering the step needs no preparation for this control.
        /// </summary>
        public override async Task EnterAsync(WorkflowTrinkets trinkets, System.Collections.Generic.List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        /// <summary>
        /// Resolves the three texts one after another, awaiting each before the next. A null
        /// trinkets argument throws before any resolution starts.
        /// </summary>
        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, System.Collections.Generic.List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
            {
                throw new ArgumentNullException(nameof(trinkets));
            }

            var control = new Link
            {
                LargeText = await this.LargeText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                SmallText = await this.SmallText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                Uri = await this.Uri.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                Type = this.Type
            };

            return control;
        }

        /// <summary>
        /// Has no body: the control keeps no state to tear down or persist, which is why
        /// SaveStateAsync is empty too.
        /// </summary>
        public override async Task ExitAsync(WorkflowTrinkets trinkets, System.Collections.Generic.List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, System.Collections.Generic.List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        #endregion

        /// <summary>
        /// Initialised to an empty MultilanguageString so the getters never return null unless a
        /// setter assigns null.
        /// </summary>
        private MultilanguageString largeText = new MultilanguageString();
        private MultilanguageString smallText = new MultilanguageString();
        private MultilanguageString uri = new MultilanguageString();
    }
}
