/*
 * Free-text entry with options for uppercase forcing, empty-value permission and trimming on
 * output. The Value setter applies uppercase before raising change notifications for Value and
 * IsComplete. A scanned barcode goes through the same setter, and Output trims the text only at
 * the moment it is sent.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using Common.Step.Controls;
    using Connector.Data;

    public class TextBoxViewModel : SelectableControlViewModelBase
    {
        private readonly string target;
        private readonly bool allowEmpty;
        private readonly bool autoTrim;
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

        public TextBoxViewModel(TextBox model)
        {
            target = model.Target;
            allowEmpty = model.AllowEmpty;
            // ForceUppercase is set before Value below, so the model's initial value is already
            // uppercased.
            ForceUppercase = model.ForceUppercase;
            autoTrim = model.AutoTrim;

            Prompt = model.Prompt.Replace("|", Environment.NewLine);
            Multiline = model.Multiline;
            Value = model.Value;
            PasswordMask = model.PasswordMask;
            EnableSuggestions = model.EnableSuggestions;
        }

        public override bool AutoStep
        {
            get { return false; }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                // ToUpper uses the current culture.
                this.value = ForceUppercase
                    ? this.value.ToUpper()
                    : this.value;

                RaisePropertyChanged(() => Value);

                RaisePropertyChanged(() => IsComplete);
            }
        }


        public bool ForceUppercase { get; private set; }

        public bool Multiline { get; private set; }
        public bool EnableSuggestions { get; private set; }
        public bool PasswordMask { get; private set; }

        public string Prompt { get; private set; }
        
        public override bool IsComplete
        {
            // With allowEmpty, an empty value still counts as complete.
            get { return !string.IsNullOrEmpty(Value) || allowEmpty; }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            get
            {
                // Trimming happens only here, so a value of spaces counts as complete but is sent
                // as "" when autoTrim is set.
                var valueToSend = autoTrim ? Value.Trim() : Value;

                return new KeyValuePair<string, Trinket>(target, new StringTrinket(valueToSend));
            }
        }

        public override void HandleBarcodeScanned(string barcode)
        {
            // The scanned text also passes through the uppercase rule in the setter.
            this.Value = barcode;
        }
    }
}
