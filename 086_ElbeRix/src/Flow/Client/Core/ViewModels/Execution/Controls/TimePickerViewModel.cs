/*
 * Holds a time of day as text, complete only when it parses exactly as 24-hour "HH:mm".
 * IDataErrorInfo reports the same message for the whole object and for every property, based only
 * on IsComplete, so a binding that checks errors shows it whenever the text is invalid.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using Common.Step.Controls;
    using Connector.Data;
    using TimePicker = Common.Step.Controls.TimePicker;

    public class TimePickerViewModel : ControlViewModelBase, IDataErrorInfo
    {
        private readonly string target;
        private string value;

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
                return Prompt;
            }
        }

        public TimePickerViewModel(TimePicker model)
        {
            target = model.Target;
            Prompt = model.Prompt.Replace("|", Environment.NewLine);
            Value = model.Value;
        }

        public string Prompt { get; private set; }

        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                RaisePropertyChanged(() => Value);

                RaisePropertyChanged(() => this.IsComplete);
            }
        }

        public override bool IsComplete
        {
            get
            {
                DateTime dt;
                // Example: "23:59" passes and "24:00" fails. A null or empty value also fails.
                return DateTime.TryParseExact(value, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);

            }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            // Value is already a string, so ToString returns the same text.
            get { return new KeyValuePair<string, Trinket>(target, new StringTrinket(Value.ToString())); }
        }

        public string Error
        {
            get { return IsComplete ? string.Empty : "Invalid date format"; }
        }

        public string this[string columnName]
        {
            // The column name is ignored, and every property gets the same message.
            get { return IsComplete ? string.Empty : "Invalid date format"; }
        }
    }
}
