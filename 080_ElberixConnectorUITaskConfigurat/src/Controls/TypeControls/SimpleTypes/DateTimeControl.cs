/*
 * Nullable DateTime editor on a date picker whose check box marks whether a value is set.
 * Unchecked reports null, and checked reports the picker's Value through the callback. The
 * parameterless constructor leaves the callback null, so changes are only stored.
 */
using System;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    public class DateTimeControl : DateTimePicker, ITypeControl
    {
        private object value;
        private readonly TypeControlValueChanged changeAction;

        public Control Instance => this;

        public DateTimeControl()
        {
            this.ValueChanged += this.DateTimeControl_ValueChanged;
            ShowCheckBox = true;
            Checked = false;
        }

        public DateTimeControl(TypeControlValueChanged changed)
        {
            changeAction = changed;
            this.ValueChanged += this.DateTimeControl_ValueChanged;
            ShowCheckBox = true;
            Checked = false;
        }

        public void SetValue(object currentValue, bool silent)
        {
            value = currentValue;
            // A null value is stored but the picker is not unchecked, so the date shown before
            // stays as it was.
            if (value == null)
            {
                return;
            }

            if (silent)
            {
                this.ValueChanged -= this.DateTimeControl_ValueChanged;
            }

            Checked = true;
            // The value is turned into text and read back with DateTime.Parse in the current
            // culture, so both a DateTime and a date string work, while unparsable text throws.
            Value = DateTime.Parse(value.ToString());

            if (silent)
            {
                this.ValueChanged += this.DateTimeControl_ValueChanged;
            }
        }

        public void SetFocus()
        {
            Focus();
            UpdateValue();
        }

        /// <summary>
        /// Catch value change events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTimeControl_ValueChanged(object sender, EventArgs e)
        {
            value = Checked ? Value : null;
            UpdateValue();
        }

        /// <summary>
        /// Update selected value
        /// </summary>
        private void UpdateValue()
        {
            changeAction?.Invoke(value, false);
        }
    }
}
