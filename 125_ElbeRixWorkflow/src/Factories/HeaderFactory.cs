/*
 * Builds a header control that only shows text. CreateAsync takes the prompt for the first
 * matching language code through FirstOrEmpty, resolves it against the workflow trinkets with
 * VariableStringEx, and returns it in a Header. The enter, exit and save hooks do nothing, as a
 * header reads and stores no workflow value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class HeaderFactory : ControlFactory
    {
        private MultilanguageString prompt = new MultilanguageString();

        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Checked before the prompt is resolved against trinkets, so a null collection fails
            // with a named argument.
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            return new Header
            {
                Prompt = await VariableStringEx.ResolveToStringAsync(Prompt.FirstOrEmpty(languageCodes), trinkets, workflowTaskScheduler).ConfigureAwait(false),
            };
        }

        public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }
    }
}
