/*
 * Edits an optional date and time with a DateTimePicker whose check box means "has a value": when
 * unchecked, the value reported is null. SetValue checks the box and converts the incoming object.
 * User changes store the picker's Value, or null, and report it with false.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    public class DateTimeControl : DateTimePicker, ITypeControl
    {
        private object value;
        private readonly TypeControlValueChanged changeAction;

        /// <summary>
        /// With no callback stored, this instance never reports changes.
        /// </summary>
        public DateTimeControl()
        {
            ValueChanged += DateTimeControl_ValueChanged;
            ShowCheckBox = true;
            Checked = false;
        }

        public DateTimeControl(TypeControlValueChanged changed)
        {
            changeAction = changed;
            ValueChanged += DateTimeControl_ValueChanged;
            ShowCheckBox = true;
            Checked = false;
        }

        public Control Instance
        {
            get { return this; }
        }

        public void SetValue(object currentValue, bool silent)
        {
            value = currentValue;
            // Null only updates the stored field; the picker's check box and shown date are left
            // untouched.
            if (value == null)
            {
                return;
            }
            if (silent)
            {
                ValueChanged -= DateTimeControl_ValueChanged;
            }
            // The box is checked before the date is set, so the ValueChanged handler, if attached,
            // reads a checked state and stores the date.
            Checked = true;
            SetValueDependingOnType(value);
            if (silent)
            {
                ValueChanged += DateTimeControl_ValueChanged;
            }
        }

        private void SetValueDependingOnType(object newValue)
        {
            if (newValue == null)
            {
                return;
            }
            if (newValue is DateTime)
            {
                Value = (DateTime)newValue;
                return;
            }
            // A long is taken as ticks: 864000000000 ticks, one day, gives 2 January of year 1.
            if (newValue is long)
            {
                var time = (long)newValue;
                Value = new DateTime(time);
                return;
            }
            // Any other type is parsed from its text with DateTime.Parse, which throws
            // FormatException on text it cannot read.
            Value = DateTime.Parse(newValue.ToString());
        }

        public void SetFocus()
        {
            Focus();
            UpdateValue();
        }

        private void DateTimeControl_ValueChanged(object sender, EventArgs e)
        {
            value = Checked ? Value : null;
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (changeAction != null)
            {
                changeAction(value, false);
            }
        }
    }
}
