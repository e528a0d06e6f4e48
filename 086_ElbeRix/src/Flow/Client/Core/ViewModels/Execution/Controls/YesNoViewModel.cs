/*
 * Two-choice control whose Value holds the model's value for the chosen option. IsOption1 and
 * IsOption2 are views over Value: setting either one to true picks that option, and setting it to
 * false picks the other. RefuseOption1 still lets option 1 be chosen, but leaves the control
 * incomplete while it is chosen. Output sends the option value, not its display text.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Common.Step.Controls;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class YesNoViewModel : ControlViewModelBase
    {
        private readonly string target;
        private readonly string option1Value;
        private readonly string option2Value;
        private string value;

        public YesNoViewModel(YesNo model)
        {
            target = model.Target;
            option1Value = model.Option1Value;
            option2Value = model.Option2Value;
            Option2Text = model.Option2Text.Replace("|", Environment.NewLine);
            Option1Text = model.Option1Text.Replace("|", Environment.NewLine);
            Value = model.Value;
            RefuseOption1 = model.RefuseOption1;
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;

                RaisePropertyChanged(() => Value);
                RaisePropertyChanged(() => this.IsComplete);
                // A single change to Value can flip both flags, so both are notified.
                RaisePropertyChanged(() => this.IsOption1);
                RaisePropertyChanged(() => this.IsOption2);
            }
        }

        public override bool IsComplete
        {
            get
            {
                // A Value matching neither option, null included, is incomplete.
                if (IsOption1 && !RefuseOption1) return true;
                if (IsOption2) return true;
                return false;
            }
        }

        public bool IsOption1
        {
            get { return Value == option1Value; }
            set
            {
                // Setting false never clears the choice; it switches to the other option.
                if (value)
                {
                    Value = option1Value;
                }
                else
                {
                    Value = option2Value;
                }
            }
        }

        public bool IsOption2
        {
            get { return Value == option2Value; }
            set
            {
                if (value)
                {
                    Value = option2Value;
                }
                else
                {
                    Value = option1Value;
                }
            }
        }

        public string Prompt { get; private set; }
        public string Option2Text { get; private set; }
        public string Option1Text { get; private set; }

        public bool RefuseOption1 { get; private set; }

        public override KeyValuePair<string, Trinket> Output
        {
            get
            {
                // The stored option value is sent, which may be null when no choice was made.
                return new KeyValuePair<string, Trinket>(target, new StringTrinket(this.Value));
            }
        }
    }
}
