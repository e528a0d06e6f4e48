/*
 * Builds the input control for an external application from configured settings. CreateAsync
 * resolves the button text, button command and command arguments against the current trinkets. It
 * copies Target, Value and AfterReadAction unchanged. EnterAsync does nothing. ExitAsync requires
 * that a trinket exists under Target. SaveStateAsync replaces that trinket with its resolved
 * value, converted to a string trinket.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class ExternalApplicationInputFactory : ControlFactory
    {
        /// <summary>
        /// Starts as an empty MultilanguageString, so ButtonText is usable without being set.
        /// </summary>
        private MultilanguageString buttonText = new MultilanguageString();
        public string Target { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Получает или задает текст кнопки.
        /// </summary>
        public MultilanguageString ButtonText
        {
            get { return buttonText; }
            set { buttonText = value; }
        }
        public VariableString ButtonCommand { get; set; }
        public VariableString CommandArgs { get; set; }
        public ExternalAppAfterReadAction AfterReadAction { get; set; }

        public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            ExternalApplicationInput result = new ExternalApplicationInput();
            // The text, command and arguments are resolved once, at creation, so they reflect the
            // trinket values current when the control is built.
            result.ButtonText = await ButtonText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            result.Target = Target;
            result.ButtonCommand = await ButtonCommand.ResolveToStringAsync(trinkets, workflowTaskScheduler);
            result.Value = Value;
            result.CommandArgs = await CommandArgs.ResolveToStringAsync(trinkets, workflowTaskScheduler);
            result.AfterReadAction = AfterReadAction;

            return result;
        }

        public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Leaving the step fails with InvalidOperationException unless some value was stored
            // under Target; the value itself is not inspected.
            if (!trinkets.ContainsKey(Target))
                throw new InvalidOperationException("Missing value.");
        }

        public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            TrinketProxy proxy;

            // Resolving the proxy and converting it stores a concrete string trinket under Target;
            // with no entry under Target, nothing changes.
            if (trinkets.TryGetValue(Target, out proxy))
                trinkets[Target] = TrinketConvert.Convert<StringTrinket>(await proxy.ResolveAsync(trinkets, workflowTaskScheduler));
        }
    }
}
