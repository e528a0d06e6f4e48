/*
 * Builds a time picker bound to Target that shows its value as an "HH:mm" string. The default
 * comes from DefaultValue parsed as a time; when it does not parse, the current time is used but
 * is not recorded as a default. As with the text box, an unchanged recorded default lets the
 * history value for Target be shown again, while a changed default replaces it. On save, the
 * entered value is converted to a string trinket, and exit requires a value for Target.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Factories
{
    public class TimePickerFactor : ControlFactory
    {
        public string Target { get; set; }
        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }
        public VariableString DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
       

        private MultilanguageString prompt = new MultilanguageString();
        private VariableString defaultValue = new VariableString();

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) { throw new ArgumentNullException("trinkets"); }

            bool hasNonAutoDefaultValue = true;
            DateTimeTrinket currentDefaultValue = null;
            // A default that does not parse falls back to DateTime.Now and is marked as automatic.
            if (!DateTimeTrinket.TryParse(await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false), new DateTimeFormatInfo { ShortTimePattern = "HH:mm" }, DateTimeStyles.None, out currentDefaultValue))
            {
                currentDefaultValue = new DateTimeTrinket(DateTime.Now);
                hasNonAutoDefaultValue = false;
            }
            DateTimeTrinket previousDefaultValue = null;
            TrinketProxy previousDefaultValueProxy;
            // Unlike TextBoxFactory, this reads the current trinkets rather than the history. It
            // must run before the key is overwritten or removed below.
            if (trinkets.TryGetValue(Target + "_default", out previousDefaultValueProxy))
            {
                previousDefaultValue = TrinketConvert.Convert<DateTimeTrinket>(await previousDefaultValueProxy.ResolveAsync(trinkets, workflowTaskScheduler));
            }
            if (hasNonAutoDefaultValue && currentDefaultValue != null)
            {
                trinkets[Target + "_default"] = currentDefaultValue;
            }
            else
            {
                // Leaves no recorded default for Target while the default is automatic.
                trinkets.Remove(Target + "_default");
            }

            DateTimeTrinket currentValue = currentDefaultValue;
            if (previousDefaultValue == null || previousDefaultValue.Equals(currentDefaultValue))
            {
                TrinketProxy currentValueProxy;
                if (trinkets.TryGetHistoryValue(Target, out currentValueProxy))
                {
                    currentValue = TrinketConvert.Convert<DateTimeTrinket>(await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
                }
            }

            return new TimePicker
            {
                Target = Target,
                Value = currentValue.Value.ToString("HH:mm", CultureInfo.InvariantCulture),
                Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)
            };
        }
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (!trinkets.ContainsKey(Target)) { throw new InvalidOperationException("Missing value."); }
        }


        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Stores the resolved value as a string trinket. If Target has no value, nothing is
            // written and ExitAsync will throw.
            if (trinkets.TryGetValue(Target, out TrinketProxy value)) { trinkets[Target] = TrinketConvert.Convert<StringTrinket>(await value.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)); }
        }
    }
}
