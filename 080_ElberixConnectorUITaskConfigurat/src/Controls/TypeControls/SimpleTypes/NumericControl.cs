/*
 * Numeric text box for one number type, chosen at construction with int as the default, whose
 * value can also be empty. The Validate override lets the base text box undo any edit whose text
 * does not parse as that type. Each accepted edit is parsed again into NumericValue and reported
 * through NumericValueChanged. SetValue writes a value in as text and can skip the report by
 * detaching the validated-change handler.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TextBoxControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    public class NumericControl : TypeTextBox, ITypeControl
    {
        private object numericValue;
        private readonly Type controlType;

        public TypeControlValueChanged NumericValueChanged { get; set; }
        public Control Instance => this;
        public object NumericValue => numericValue;

        public NumericControl()
        {
            ValidatedTextChanged += NumericControl_ValidatedTextChanged;
            controlType = typeof(int);
            Cue = "number";
        }

        public NumericControl(TypeControlValueChanged changed, Type type)
        {
            NumericValueChanged = changed;
            ValidatedTextChanged += NumericControl_ValidatedTextChanged;
            controlType = type;
            // Only the six integer types listed get the "number" cue; every other type, byte
            // included, gets "float number".
            Cue = controlType == typeof(short)
                || controlType == typeof(long)
                || controlType == typeof(int)
                || controlType == typeof(ushort)
                || controlType == typeof(uint)
                || controlType == typeof(ulong) ? "number" : "float number";
        }

        public void SetValue(object currentValue, bool silent)
        {
            if (silent)
            {
                // Only the report is skipped: the text still goes through validation, so text that
                // does not parse as the control type is undone.
                ValidatedTextChanged -= NumericControl_ValidatedTextChanged;
            }

            // When the handler is attached and the text changes, the parsed value replaces the
            // given one, so SetValue(5L) on an int control leaves an int 5. A null value leaves
            // the text as it was.
            numericValue = currentValue;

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
            // The caret moves to the end before focusing, so typing appends to the text.
            this.Select(Text.Length, 0);
            Focus();
            UpdateValue();
        }

        private void NumericControl_ValidatedTextChanged()
        {
            // Validation has already passed, so this parse succeeds; empty text yields null.
            TryParse(out numericValue);
            UpdateValue();
        }

        private void UpdateValue()
        {
            NumericValueChanged?.Invoke(numericValue, false);
        }
        
        /// <summary>
        /// Validate text in textbox
        /// </summary>
        /// <returns></returns>
        protected override bool Validate()
        {
            // Only parse success counts here; the parsed value is discarded and parsed again after
            // the validator accepts the text.
            return TryParse(out _);
        }
        
        /// <summary>
        /// Try to parse text as a numeric value
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool TryParse(out object result)
        {
            result = null;

            // Empty text is valid and means no value, which is how a number is cleared.
            if (string.IsNullOrEmpty(Text))
            {
                return true;
            }
            
            // Each TryParse uses the current culture with default styles. Integer types allow a
            // leading sign and surrounding white space, and the floating types also allow a
            // decimal point and group separators. Out-of-range text fails, so "300" on a byte
            // control is undone.
            if (controlType == typeof(double))
            {
                if (!double.TryParse(Text, out var doubleNumber))
                {
                    return false;
                }

                result = doubleNumber;
                return true;
            }

            if (controlType == typeof(byte))
            {
                if (!byte.TryParse(Text, out var byteNumber))
                {
                    return false;
                }

                result = byteNumber;
                return true;
            }

            if (controlType == typeof(short))
            {
                if (!short.TryParse(Text, out var shortNumber))
                {
                    return false;
                }

                result = shortNumber;
                return true;
            }

            if (controlType == typeof(int))
            {
                if (!int.TryParse(Text, out var intNumber))
                {
                    return false;
                }

                result = intNumber;
                return true;
            }

            if (controlType == typeof(float))
            {
                if (!float.TryParse(Text, out var floatNumber))
                {
                    return false;
                }

                result = floatNumber;
                return true;
            }

            if (controlType == typeof(long))
            {
                if (!long.TryParse(Text, out var longNumber))
                {
                    return false;
                }

                result = longNumber;
                return true;
            }

            if (controlType == typeof(decimal))
            {
                if (!decimal.TryParse(Text, out var decimalNumber))
                {
                    return false;
                }

                result = decimalNumber;
                return true;
            }

            if (controlType == typeof(ushort))
            {
                if (!ushort.TryParse(Text, out var ushortNumber))
                {
                    return false;
                }

                result = ushortNumber;
                return true;
            }

            if (controlType == typeof(uint))
            {
                if (!uint.TryParse(Text, out var uintNumber))
                {
                    return false;
                }

                result = uintNumber;
                return true;
            }

            if (controlType == typeof(ulong))
            {
                if (!ulong.TryParse(Text, out var ulongNumber))
                {
                    return false;
                }

                result = ulongNumber;
                return true;
            }

            // Any other type reaches this line. Because this runs from Validate, the first
            // non-empty text in such a control throws from inside TextChanged.
            throw new NotSupportedException($"Unsupported type {controlType}.");
        }
    }
}
