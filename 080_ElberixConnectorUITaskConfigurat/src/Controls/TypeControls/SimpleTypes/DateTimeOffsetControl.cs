/*
 * Same nullable picker as the DateTime editor, but a checked value is reported as a DateTimeOffset
 * built from the picker's date and time. Unchecking reports null, and the parameterless
 * constructor has no callback.
 */
using System;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    public class DateTimeOffsetControl : DateTimePicker, ITypeControl
    {
        private object value;
        private readonly TypeControlValueChanged changeAction;

        public Control Instance => this;

        public DateTimeOffsetControl()
        {
            this.ValueChanged += this.DateTimeControl_ValueChanged;
            ShowCheckBox = true;
            Checked = false;
        }

        public DateTimeOffsetControl(TypeControlValueChanged changed)
        {
            changeAction = changed;
            this.ValueChanged += this.DateTimeControl_ValueChanged;
            ShowCheckBox = true;
            Checked = false;
        }

        public void SetValue(object currentValue, bool silent)
        {
            value = currentValue;
            if (value == null)
            {
                return;
            }

            if (silent)
            {
                this.ValueChanged -= this.DateTimeControl_ValueChanged;
            }

            Checked = true;
            // An incoming DateTimeOffset goes through its text, and DateTime.Parse converts text
            // that carries an offset to local time: 10:00 at +00:00 shows as 12:00 on a machine at
            // UTC+2.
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
            // new DateTimeOffset(DateTime) takes the local zone's offset, unless the DateTime is
            // UTC, in which case the offset is zero.
            value = Checked ? new DateTimeOffset(Value) : null;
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
