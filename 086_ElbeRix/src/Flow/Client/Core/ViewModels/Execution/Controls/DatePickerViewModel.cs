/*
 * Date-picker control: the constructor copies the target, prompt and initial date from the model.
 * The prompt is shown as an external label, and the current Value is published as a
 * DateTimeTrinket under the target name.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Connector.Data;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
	public class DatePickerViewModel : ControlViewModelBase
	{
		private readonly string target;
		private DateTime value;

		public override bool HasExternalLabel
		{
			get
			{
				return true;
			}
		}

		public override string ExternalLabelText
		{
			get
			{
				return this.Prompt;
			}
		}
		public DatePickerViewModel(Flow.Common.Step.Controls.DatePicker model)
		{
			this.target = model.Target;
			this.Prompt = model.Prompt;
			this.Value = model.Value;
		}

		public string Prompt { get; private set; }

		/// <summary>
		/// The setter raises a change notification on every assignment, even for an equal date.
		/// </summary>
		public DateTime Value 
		{
			get { return this.value; }
			set
			{
				this.value = value;
				this.RaisePropertyChanged(() => this.Value);
			}
		}

		public override KeyValuePair<string, Trinket> Output
		{
			get { return new KeyValuePair<string, Trinket>(target, new DateTimeTrinket(Value)); }
		}
	}
}
