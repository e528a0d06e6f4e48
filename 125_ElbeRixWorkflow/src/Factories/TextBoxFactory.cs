/*
 * Builds a text input control bound to the trinket named by Target and decides what text it starts
 * with. The resolved default is stored under Target plus "_default" and compared with the default
 * found in the history under that key. While the default is unchanged, the history value for
 * Target is shown again, but a changed default replaces it. SaveStateAsync resolves the entered
 * value into a concrete trinket, and ExitAsync refuses to leave without a value for Target.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Factories
{
    public class TextBoxFactory : ControlFactory
    {
        public string Target { get; set; }
        public bool AllowEmpty { get; set; }
        public bool Multiline { get; set; }
        public bool ForceUppercase { get; set; }
        public bool EnableSuggestions { get; set; }
        public bool AutoTrim { get; set; }
        public bool PasswordMask { get; set; }
        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }
        public MultilanguageString DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        private MultilanguageString prompt = new MultilanguageString();
        private MultilanguageString defaultValue = new MultilanguageString();


        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) { throw new ArgumentNullException("trinkets"); }

            string defaultValue = await DefaultValue.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            StringTrinket currentDefaultValue = new ElbeRix.Connector.Data.StringTrinket(defaultValue);
            StringTrinket previousDefaultValue = null;
            TrinketProxy previousDefaultValueProxy;
            // Read before the new default is stored under the same key below.
            if (trinkets.TryGetHistoryValue(Target + "_default", out previousDefaultValueProxy))
            {
                previousDefaultValue = TrinketConvert.Convert<StringTrinket>(await previousDefaultValueProxy.ResolveAsync(trinkets, workflowTaskScheduler));
            }
            if (currentDefaultValue != null)
            {
                trinkets[Target + "_default"] = currentDefaultValue;
            }

            StringTrinket currentValue = currentDefaultValue;
            // Example: history default "A", current default "A" and history value "abc" shows
            // "abc". History default "A" and current default "B" shows "B" and drops the earlier
            // entry. With no recorded default, the history value is used if there is one.
            if (previousDefaultValue == null || previousDefaultValue.Equals(currentDefaultValue))
            {
                TrinketProxy currentValueProxy;
                if (trinkets.TryGetHistoryValue(Target, out currentValueProxy))
                {
                    currentValue = TrinketConvert.Convert<StringTrinket>(await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
                }
            }

            return new ElbeRix.Flow.Common.Step.Controls.TextBox
            {
                Target = Target,
                Value = currentValue.Value,
                AllowEmpty = AllowEmpty,
                Multiline = Multiline,
                ForceUppercase = ForceUppercase,
                EnableSuggestions = EnableSuggestions,
                AutoTrim = AutoTrim,
                PasswordMask = PasswordMask,
                Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)
            };
        }
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // The step cannot be left until a value exists under Target.
            if (!trinkets.ContainsKey(Target)) { throw new InvalidOperationException("Missing value."); }
        }


        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // When nothing was entered and AllowEmpty is set, an empty string is stored so that
            // Target has a value. Otherwise nothing is written here, and ExitAsync throws.
            if (!trinkets.TryGetValue(Target, out TrinketProxy value) && AllowEmpty) { trinkets[Target] = value = new ElbeRix.Connector.Data.StringTrinket(); }
            // Replaces the stored proxy with its resolved trinket, so the saved state holds a
            // concrete value.
            if (value != null) { trinkets[Target] = await value.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false); }
        }        
    }
}
