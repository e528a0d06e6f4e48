/*
 * Builds a two-option choice control bound to Target. Its texts are chosen for the language codes,
 * its option values and starting value are resolved from variables, and a flag says whether the
 * first option is refused. Unlike the text and time factories, the starting value is always the
 * resolved default, with no history lookup. Saving resolves the chosen value into a concrete
 * trinket, and exit requires a value for Target.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Factories
{
    public class YesNoFactory : ControlFactory
    {
        public string Target { get; set; }
        public MultilanguageString Option2Text
        {
            get { return option2Text; }
            set { option2Text = value; }
        }
        public MultilanguageString Option1Text
        {
            get { return option1Text; }
            set { option1Text = value; }
        }
        public VariableString RefuseOption1
        {
            get { return refuseOption1; }
            set { refuseOption1 = value; }
        }
        /// <summary>
        /// Unlike the other variable strings here, these two have no default instance, so they must
        /// be set before CreateAsync resolves them.
        /// </summary>
        public VariableString Option1Value { get; set; }
        public VariableString Option2Value { get; set; }
        public VariableString DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        private MultilanguageString option2Text = new MultilanguageString();
        private MultilanguageString option1Text = new MultilanguageString();
        private VariableString defaultValue = new VariableString();
        private VariableString refuseOption1 = new VariableString();



        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) { throw new ArgumentNullException("trinkets"); }
            // Passed to the control unchanged as its initial value; it is not checked against
            // Option1Value or Option2Value.
            string defaultValue = await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            BooleanTrinket refuseOption1;

            return new YesNo
            {
                Target = Target,
                Value = defaultValue,
                Option1Value = await Option1Value.ResolveToStringAsync(trinkets, workflowTaskScheduler),
                Option2Value = await Option2Value.ResolveToStringAsync(trinkets, workflowTaskScheduler),
                Option2Text = await Option2Text.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                Option1Text = await Option1Text.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                RefuseOption1 = BooleanTrinket.TryParse(await RefuseOption1.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false), out refuseOption1) && refuseOption1.Value
            };
        }
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // The step cannot be left until a choice has been stored under Target.
            if (!trinkets.ContainsKey(Target)) { throw new InvalidOperationException("Missing value."); }
        }


        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Only an existing value is resolved; a missing Target is left for ExitAsync to
            // reject.
            if (trinkets.TryGetValue(Target, out TrinketProxy value)) { trinkets[Target] = await value.ResolveAsync(trinkets, workflowTaskScheduler); }
        }
    }
}
