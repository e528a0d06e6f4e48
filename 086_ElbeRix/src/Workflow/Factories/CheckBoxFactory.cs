using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
namespace ElbeRix.Workflow.Factories
{

    /// <summary>
    /// Factory for check box controls.
    /// </summary>
    public class CheckBoxFactory : ControlFactory
    {
        private MultilanguageString prompt = new MultilanguageString();
        private VariableString defaultValue = new VariableString();
        
        /// <summary>
        /// Gets or sets the target variable.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Gets or sets the prompt text for the control.
        /// </summary>
        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public VariableString DefaultValue
        {
            get { return this.defaultValue; }
            set { this.defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets if the control must be checked to pass.
        /// </summary>
        public bool MustBeChecked { get; set; }

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            
        }


        public override async Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) { throw new ArgumentNullException("trinkets"); }

            // Evaluate the runtime default value from the given expression
            BooleanTrinket currentDefaultValue = null;
            // The default is an expression evaluated on every creation, so it can differ between
            // runs.
            var defaultStr = await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            // An unparseable default falls back to a new BooleanTrinket rather than failing.
            if (!BooleanTrinket.TryParse(defaultStr, out currentDefaultValue))
            {
                currentDefaultValue = new BooleanTrinket();
            }


            // Get the previous run default value from the trinket store
            BooleanTrinket oldDefaultValue = null;
            TrinketProxy oldDefaultValueProxy;

            // The default seen on the previous creation is kept under Target + "_default"; for
            // Target "agree" the key is "agree_default".
            if (trinkets.TryGetValue(Target + "_default", out oldDefaultValueProxy))
            {
                oldDefaultValue = TrinketConvert.Convert<BooleanTrinket>(await oldDefaultValueProxy.ResolveAsync(trinkets, workflowTaskScheduler));
            }



            // Store the current default value
            if (currentDefaultValue != null)
            {
                // Must run after the old default is read above, or the comparison below would
                // always see the current value.
                trinkets[Target + "_default"] = currentDefaultValue;
            }


            BooleanTrinket result = currentDefaultValue;
            // Set the value of the control to the previous value, if any, unless the default value has changed
            if (oldDefaultValue == null || oldDefaultValue.Equals(currentDefaultValue))
            {
                TrinketProxy currentValueProxy;
                if (trinkets.TryGetHistoryValue(Target, out currentValueProxy))
                {
                    result = TrinketConvert.Convert<BooleanTrinket>(await (currentValueProxy).ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
                }
            }

            var check = new Flow.Common.Step.Controls.CheckBox
            {
                Target = Target,
                Value = result.Value,
                Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)
                
            };

            check.MustBeChecked = MustBeChecked;

            return check;
        }

        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Leaving the step requires a value under Target; this throws
            // InvalidOperationException otherwise.
            if (!trinkets.ContainsKey(Target)) { throw new InvalidOperationException("Missing value."); }
        }

        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            TrinketProxy sourceValue;
            if (trinkets.TryGetValue(Target, out sourceValue))
            {
                // Stores the value back as a BooleanTrinket, converting whatever was held under
                // Target; a missing value is left missing.
                trinkets[Target] = (TrinketProxy)TrinketConvert.Convert<BooleanTrinket>(await sourceValue.ResolveAsync(trinkets, workflowTaskScheduler));
            }
        }
    }
}
