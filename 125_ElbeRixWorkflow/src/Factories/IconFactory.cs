/*
 * Builds an icon control whose name comes from a VariableString resolved against the workflow
 * trinkets with VariableStringEx. The language codes are not used, and the enter, exit and save
 * hooks do nothing.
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
    public class IconFactory : ControlFactory
    {
        private VariableString name = new VariableString();

        public VariableString Name
        {
            get { return name; }
            set { name = value; }
        }

        public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCode, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            // Unlike the prompt-based factories, the name has no per-language variants, so it is
            // resolved directly without picking a language.
            return new Icon
            {
                Name = await VariableStringEx.ResolveToStringAsync(Name, trinkets, workflowTaskScheduler).ConfigureAwait(false),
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
