/*
 * Builds a checkbox control for a workflow step from values kept in a shared trinket dictionary
 * keyed by Target, and normalizes the answer afterwards. CreateAsync resolves the configured
 * default and records it under "{Target}_default". It reuses the value saved in history only while
 * that recorded default is unchanged, so editing the default resets the box. ExitAsync requires an
 * answer under Target, SaveStateAsync rewrites that answer as a BooleanTrinket, and EnterAsync
 * does nothing.
 */
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Factories
{
    public class CheckBoxFactory : ControlFactory
    {
        public string Target { get; set; }
        public MultilanguageString Prompt { get => prompt; set => prompt = value; }
        public VariableString DefaultValue { get => defaultValue; set => defaultValue = value; }
        public bool MustBeChecked { get; set; }

        private MultilanguageString prompt = new MultilanguageString();
        private VariableString defaultValue = new VariableString();

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public override async Task<Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
            {
                throw new ArgumentNullException(nameof(trinkets));
            }

            // This stays null when no earlier default was recorded, and the history check below
            // treats that the same as an unchanged default.
            BooleanTrinket originalDefaultValue = null;

            var booleanTrinket = await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            
            // A default whose resolved text BooleanTrinket cannot parse falls back to a new
            // BooleanTrinket instead of failing.
            if (!BooleanTrinket.TryParse(booleanTrinket, out var defaultValue))
            {
                defaultValue = new BooleanTrinket();
            }

            // The "_default" entry holds the default seen by the previous CreateAsync call for
            // this Target. It is read before being overwritten below so the old and new defaults
            // can be compared.
            if (trinkets.TryGetValue($"{Target}_default", out var trinket))
            {
                originalDefaultValue = TrinketConvert.Convert<BooleanTrinket>(await trinket.ResolveAsync(trinkets, workflowTaskScheduler));
            }

            if (defaultValue != null)
            {
                trinkets[$"{Target}_default"] = defaultValue;
            }

            var value = defaultValue;

            // Example: if the default was false and is still false, and history holds true, the
            // box shows true. If the default changed from false to true, history is ignored and
            // the box shows the new default, true.
            if ((originalDefaultValue == null || originalDefaultValue.Equals(defaultValue)) && trinkets.TryGetHistoryValue(Target, out var x))
            {
                var t = await x.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
                value = TrinketConvert.Convert<BooleanTrinket>(t);
            }

            var checkBox = new CheckBox()
            {
                Target = this.Target,
                Value = value.Value,
                Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                MustBeChecked = MustBeChecked
            };

            return checkBox;
        }

        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Only the presence of the key is checked here, not its type or value.
            if (!trinkets.ContainsKey(Target))
                throw new InvalidOperationException("Missing value.");
        }

        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // An absent answer is left absent. A present one is resolved and replaced in place by
            // a BooleanTrinket under the same key.
            if (trinkets.TryGetValue(Target, out var trinket))
            {
                var val = trinkets;
                var key = Target;
                val[key] = TrinketConvert.Convert<BooleanTrinket>(await trinket.ResolveAsync(trinkets, workflowTaskScheduler));
            }
        }
    }
}
