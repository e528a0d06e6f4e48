/*
 * Nullable bool editor on a three-state check box, where Checked, Unchecked and Indeterminate
 * stand for true, false and null. Each user change is reported through the callback with the new
 * value and false. SetValue pushes a value in from outside, and in silent mode it detaches the
 * state handler while the state is set so nothing is reported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    /// <summary>
    /// Provides nullable bool input
    /// </summary>
    internal class BoolControl : CheckBox, ITypeControl
    {
        private object value;
        private readonly TypeControlValueChanged changeAction;

        public Control Instance => this;

        public BoolControl(TypeControlValueChanged changed)
        {
            this.changeAction = changed;
            Initialize();
        }

        public void SetValue(object currentValue, bool silent)
        {
            value = currentValue;
            if (silent)
            {
                CheckStateChanged -= BoolControl_CheckStateChanged;
            }
            try
            {
                // bool.Parse of the value's text accepts "True" or "false" in any case and throws
                // on other text, and the finally re-attaches the handler either way. The field
                // keeps the raw value passed in, not the parsed bool.
                CheckState = value == null ? CheckState.Indeterminate : bool.Parse(value.ToString()) ? CheckState.Checked : CheckState.Unchecked;
            }
            finally
            {
                if (silent)
                {
                    CheckStateChanged += BoolControl_CheckStateChanged;
                }
            }
            UpdateText();
        }

        public void SetFocus()
        {
            Focus();
            UpdateValue();
        }

        /// <summary>
        /// Initialize the control
        /// </summary>
        private void Initialize()
        {
            BackColor = SystemColors.Window;
            ThreeState = true;
            CheckState = CheckState.Indeterminate;
            this.CheckStateChanged += BoolControl_CheckStateChanged;
        }

        private void BoolControl_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateText();
            // After the caption is refreshed, Checked maps to true, Unchecked to false and
            // Indeterminate to null.
            value = CheckState == CheckState.Checked ? true : CheckState == CheckState.Unchecked ? false : null;
            UpdateValue();
        }

        /// <summary>
        /// Update selected value
        /// </summary>
        private void UpdateValue()
        {
            changeAction?.Invoke(value, false);
        }

        /// <summary>
        /// Update selected text
        /// </summary>
        private void UpdateText()
        {
            Text = CheckState == CheckState.Checked ? "true" : CheckState == CheckState.Unchecked ? "false" : string.Empty;
        }
    }
}
