/*
 * Builds a read-only text control whose only content is the prompt, chosen for the given language
 * codes by FirstOrEmpty and resolved against the workflow trinkets. The enter, exit and save hooks
 * are empty, so the control reads and writes no trinket.
 */
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Factories
{
    public class TextBlockFactory : ControlFactory
    {
        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        /// <summary>
        /// Starts as an empty multilanguage string, so Prompt is not null unless it is assigned
        /// null.
        /// </summary>
        private MultilanguageString prompt = new MultilanguageString();

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Fails fast on null trinkets, which the prompt resolution below is given.
            if (trinkets == null) { throw new ArgumentNullException("trinkets"); }
            return new TextBlock
            {
                Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)
            };
        }
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }


        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }
    }
}
