/*
 * Builds a DatePicker control and keeps its stored value in a usable form. CreateAsync resolves
 * the configured default and keeps it under Target + "_default". It then shows the historic value
 * under Target unless the default has changed since the previous call. SaveStateAsync turns
 * whatever is stored under Target into a DateTimeTrinket, or else an empty StringTrinket.
 * ExitAsync requires that some value exists under Target.
 */
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Factories
{
    public class DatePickerFactory : ControlFactory
    {
        #region - Properties -

        /// <summary>
        /// Key of the date value; Target + "_default" holds the last resolved default.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// When false, a default that does not parse becomes today's date, and SaveStateAsync does
        /// not create a missing value.
        /// </summary>
        public bool AllowEmpty { get; set; }

        private MultilanguageString prompt = new MultilanguageString();

        public MultilanguageString Prompt
        {
            get
            {
                return prompt;
            }
            set
            {
                this.prompt = value;
            }
        }

        private VariableString defaultValue = new VariableString();

        public VariableString DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }

        #endregion

        #region - Methods -

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        /// <summary>
        /// Chooses between the configured default and the historic value and returns a DatePicker
        /// showing the result.
        /// </summary>
        public override async Task<Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) throw new ArgumentNullException(nameof(trinkets));

            // Resolve the default value, but only use it if it changes.
            var hasNonAutoDefaultValue = true;

            DateTimeTrinket? currentDefaultValue = null;
            var currentDefaultValueString = await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            // The default string must parse as a date to count as a default value.
            if (!DateTimeTrinket.TryParse(currentDefaultValueString, out currentDefaultValue))
            {
                if (!AllowEmpty)
                {
                    // Fallback to today since an empty value which are not allowed.
                    currentDefaultValue = new DateTimeTrinket(DateTime.Now.Date);
                    hasNonAutoDefaultValue = false;
                }
            }

            DateTimeTrinket? previousDefaultValue = null;
            if (trinkets.TryGetValue(Target + "_default", out var previousDefaultValueProxy))
            {
                var trinket = await previousDefaultValueProxy.ResolveAsync(trinkets, workflowTaskScheduler);
                previousDefaultValue = TrinketConvert.Convert<DateTimeTrinket>(trinket);
            }

            // The today fallback is removed rather than stored, so it never counts as a changed
            // default on a later call.
            if (hasNonAutoDefaultValue && currentDefaultValue != null)
                trinkets[Target + "_default"] = currentDefaultValue;
            else
                trinkets.Remove(Target + "_default");

            // Check if the default value has changed, and use the new default value from the flow instead of current historic value, unless it was deleted.
            var sourceDateTimeTrinket = currentDefaultValue;

            // Example: stored default 1 May, resolved 1 May, so the history value is shown;
            // resolved 2 May, so the new default replaces it. With nothing stored, the history
            // value also wins.
            if (previousDefaultValue == null || previousDefaultValue.Equals(currentDefaultValue))
            {
                if (trinkets.TryGetHistoryValue(Target, out var currentValueProxy))
                {
                    var currentTrinket = await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);

                    // A history value that is not a date, such as the empty StringTrinket from
                    // SaveStateAsync, leaves the picker without a value.
                    if (TrinketConvert.CanConvert<DateTimeTrinket>(currentTrinket))
                        sourceDateTimeTrinket = TrinketConvert.Convert<DateTimeTrinket>(currentTrinket);
                    else
                        sourceDateTimeTrinket = null;
                }
            }

			// Value is only meaningful when HasValue is true; otherwise it holds
			// default(DateTime).
			var control = new Flow.Common.Step.Controls.DatePicker()
			{
				Target = Target,
				HasValue = sourceDateTimeTrinket != null,
				Value = sourceDateTimeTrinket != null ? sourceDateTimeTrinket.Value : default(DateTime),
				Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				AllowEmpty = AllowEmpty,
			};

			return control;
        }

        /// <summary>
        /// Checks only that a value exists, not that it is a date.
        /// </summary>
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets.ContainsKey(Target) == false)
                throw new InvalidOperationException("Missing value.");
        }

        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // When the value is missing and AllowEmpty is false, nothing is written, so ExitAsync
            // then throws "Missing value.".
            if (trinkets.TryGetValue(Target, out var trinket) == false)
            {
                if (AllowEmpty)
                    trinket = trinkets[Target] = new StringTrinket();
            }

            if (trinket != null)
            {
                var resolved = await trinket.ResolveAsync(trinkets, workflowTaskScheduler);
                // Values that convert to a date are stored as a DateTimeTrinket; any other value
                // is replaced by an empty StringTrinket.
                if (TrinketConvert.CanConvert<DateTimeTrinket>(resolved))
                    trinkets[Target] = TrinketConvert.Convert<DateTimeTrinket>(resolved);
                else
                    trinkets[Target] = new StringTrinket();
            }
        }

        #endregion
    }
}
