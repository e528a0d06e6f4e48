/*
 * Numeric entry box that parses its text into the numeric type chosen at construction and reports
 * the parsed object through the NumericValueChanged callback. Validate only answers whether
 * TryParse accepts the text. The ValidatedTextChanged handler parses again, stores the result in
 * numericValue and invokes the callback. SetValue writes both numericValue and Text, and in silent
 * mode detaches that handler so the change is not reported. numericValue is the shared state read
 * by NumericValue and sent again by SetFocus.
 */
using System;
using System.Windows.Forms;
using ElbeRix.Controls.TextBoxControls;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    public class NumericControl : TypeTextBox, ITypeControl
    {
        private readonly Type controlType;
        public TypeControlValueChanged NumericValueChanged { get; set; }
        private object numericValue;

        private bool _allowLeadingZero;

        public object NumericValue => numericValue;

        public NumericControl()
        {
            ValidatedTextChanged += NumericControl_ValidatedTextChanged;
            // The parameterless form defaults to int with leading zeros off and no callback until
            // NumericValueChanged is assigned.
            controlType = typeof(int);
            Cue = "number";
        }

        public NumericControl(TypeControlValueChanged changed, Type type, bool allowLeadingZero)
        {
            NumericValueChanged = changed;

            ValidatedTextChanged += NumericControl_ValidatedTextChanged;

            controlType = type;

            _allowLeadingZero = allowLeadingZero;

            // Only the integer types get the cue "number". Every other type gets "float number",
            // including types TryParse later rejects.
            Cue = controlType == typeof(byte) ||
                  controlType == typeof(short) ||
                  controlType == typeof(long) ||
                  controlType == typeof(int) ||
                  controlType == typeof(ushort) ||
                  controlType == typeof(uint) ||
                  controlType == typeof(ulong)
                ? "number"
                : "float number";
        }

        public Control Instance => this;

        public void SetValue(object currentValue, bool silent)
        {
            // Detaching the handler stops the Text write below from reparsing or invoking the
            // callback. It is reattached afterwards.
            if (silent)
            {
                ValidatedTextChanged -= NumericControl_ValidatedTextChanged;
            }

            numericValue = currentValue;

            // A null value clears numericValue but leaves the previous Text on screen.
            if (numericValue != null)
            {
                Text = numericValue.ToString();
            }

            if (silent)
            {
                ValidatedTextChanged += NumericControl_ValidatedTextChanged;
            }
        }

        public void SetFocus()
        {
            Select(Text.Length, 0);
            Focus();
            // The current value is reported on every focus request, even if it has not changed.
            UpdateValue();
        }

        private void NumericControl_ValidatedTextChanged()
        {
            // The success flag is ignored. A failed parse leaves numericValue null, and empty text
            // also yields null.
            TryParse(out numericValue);

            UpdateValue();
        }

        private void UpdateValue()
        {
            NumericValueChanged?.Invoke(numericValue, false);
        }

        /// <summary>
        /// Only success matters here. Empty text counts as valid.
        /// </summary>
        protected override bool Validate()
        {
            return TryParse(out _);
        }

        private bool TryParse(out object result)
        {
            result = null;
            
            // An empty box is valid and yields null, so clearing the text reports a null value.
            if (string.IsNullOrEmpty(Text))
            {
                return true;
            }

            if (controlType == typeof(double))
            {
                if (double.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(byte))
            {
                // Out-of-range input fails here. Example: "300" is beyond byte's 0–255 range, so
                // TryParse returns false.
                if (byte.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(short))
            {
                if (short.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(int))
            {
                if (int.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(float))
            {
                if (float.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(long))
            {
                if (long.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(decimal))
            {
                // With leading zeros allowed and no '.' or ',', the raw string is returned
                // unparsed. Example: "007" is reported as the string "007", not as decimal 7, so
                // NumericValue can hold a string for decimal controls.
                if (_allowLeadingZero && !Text.Contains(".") && !Text.Contains(","))
                {
                    result = Text;
                    return true;
                }

                if (decimal.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(ushort))
            {
                if (ushort.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(uint))
            {
                if (uint.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            if (controlType == typeof(ulong))
            {
                if (ulong.TryParse(Text, out var value))
                {
                    result = value;
                    return true;
                }

                return false;
            }

            // Any type not listed above throws the first time non-empty text is validated or
            // parsed.
            throw new NotSupportedException($"Unsupported type {controlType}.");
        }
    }
}
