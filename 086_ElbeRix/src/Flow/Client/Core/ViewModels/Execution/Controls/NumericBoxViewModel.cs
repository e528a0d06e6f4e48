/*
 * Holds a number as the text the user typed. IsComplete checks that text as a decimal after
 * mapping "." and "," to the device's decimal separator and the ASCII minus to the device's
 * negative sign. Output sends the typed text with trailing zeros removed. A scanned barcode
 * replaces the text.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Common.Step.Controls;
    using Connector.Data;

    public class NumericBoxViewModel : SelectableControlViewModelBase
    {
        private readonly string target;
        private string value;

        public NumericBoxViewModel(NumericBox model)
        {
            target = model.Target;
            Prompt = model.Prompt.Replace("|", Environment.NewLine);
            // Example: 12.50m becomes "12.50" in the current culture, then "12.5". A null model
            // value becomes "".
            Value = MakeString(model.Value);
        }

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

        public string Prompt { get; private set; }
        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                RaisePropertyChanged(() => Value);

                RaisePropertyChanged(() => IsComplete);
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (string.IsNullOrEmpty(Value)) return false;
                // Text holding both separators, such as "1.234,5", is rejected, because
                // normalizing cannot tell the grouping mark from the decimal mark.
                if (Value.Contains(".") && Value.Contains(",")) return false;
                decimal decimalValue;
                // AllowThousands is not among the styles, so grouping separators make the parse
                // fail. Only the success flag is used.
                return Decimal.TryParse(NormalizeDecimals(Value), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out decimalValue);
            }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            // string.ToString(provider) returns the text unchanged, so the separator is sent as
            // typed. Example: "3,50" is sent as "3,5".
            get { return new KeyValuePair<string, Trinket>(target, new StringTrinket(this.RemovePointZero(Value.ToString(CultureInfo.InvariantCulture)))); }
        }

        public override void HandleBarcodeScanned(string barcode)
        {
            this.Value = barcode;
        }

        /// <summary>
        /// Changes dots to commas or commas in to dots depending on the cultural settings of the device.
        /// It also normalizes the different minus characters available in unicode to a single one.
        /// </summary>
        /// <param name="s">The string you want to normalize</param>
        /// <returns>Normalized string</returns>
        private string NormalizeDecimals(string s)
        {
            var groupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            var decSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // A string that holds both separators cannot be mapped to one of them; IsComplete
            // rejects such input before calling this.
            if (decSep == ".")
            {
                // Example: with a "." culture, "3,5" becomes "3.5".
                s = s.Replace(',', '.');
            }
            else if (decSep == ",")
            {
                s = s.Replace('.', ',');
            }

            var devicenegative = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
            // Only a leading ASCII hyphen triggers this. When the culture's negative sign differs,
            // every hyphen in the string is replaced.
            if (s.StartsWith("-")) // - = \u002d
            {
                if (s[0].ToString() != devicenegative)
                {
                    s = s.Replace("-", devicenegative);
                }
            }

            return s;
        }

        private string MakeString(decimal? value)
        {
            return value.HasValue ? RemovePointZero(value.ToString()) : "";
        }

        private string RemovePointZero(string s)
        {
            // Zeros are trimmed only when a separator is present, so "100" stays as it is. "10.0"
            // becomes "10." and then "10"; "2.000" becomes "2".
            if (s.Contains(",") || s.Contains("."))
            {
                s = s.TrimEnd('0');
                s = s.TrimEnd(',', '.');
            }
            return s;
        }
    }
}
