/*
 * Wraps a checkbox step control for display. It copies the target, prompt and initial value from
 * the model and notifies the UI whenever the value changes. It reports completion, and a boolean
 * output keyed by the target.
 */
using System.Collections.Generic;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class CheckBoxViewModel : ControlViewModelBase
    {
        private readonly string target;
	    private bool value;

		public CheckBoxViewModel(CheckBox model)
		{
			this.target = model.Target;
            // Each "|" in the prompt becomes a line break.
            this.Prompt = model.Prompt.Replace("|", System.Environment.NewLine);
		    this.Value = model.Value;
		    MustBeChecked = model.MustBeChecked;
		}

		public string Prompt { get; private set; }

		public bool MustBeChecked { get; private set; }

		public bool Value
		{
			get { return value; }
			set
			{
				// IsComplete depends on Value, so both notifications are raised.
				this.value = value;
				RaisePropertyChanged(() => Value);
				RaisePropertyChanged(() => IsComplete);
			}
		}

        public override bool IsComplete
        {
            // The control is complete when it is checked, or at any time when checking is
            // optional.
            get { return Value || !MustBeChecked; }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            get { return new KeyValuePair<string, Trinket>(target, new BooleanTrinket(Value)); }
        }
    }
}
