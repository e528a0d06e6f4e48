/*
 * Edits a nullable boolean as a three-state check box: null, true and false map to Indeterminate,
 * Checked and Unchecked. The caption reads "true", "false" or nothing to match. SetValue pushes an
 * incoming value into the box. A user click maps the state back to the stored value and reports it
 * with false.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    internal class BoolControl : CheckBox, ITypeControl
    {
        private object value;
        private readonly TypeControlValueChanged changeAction;

        public BoolControl(TypeControlValueChanged changed)
        {
            changeAction = changed;
            Initialize();
        }

        public Control Instance
        {
            get { return this; }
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
                // Non-null values go through bool.Parse on their text, so "True" and "false" work
                // but any other text throws FormatException. The finally block still reattaches
                // the handler, but UpdateText is then skipped.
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

        private void Initialize()
        {
            BackColor = System.Drawing.SystemColors.Window;
            ThreeState = true;
            // Starts as Indeterminate, the state that stands for null.
            CheckState = CheckState.Indeterminate;
            CheckStateChanged += BoolControl_CheckStateChanged;
        }

        private void BoolControl_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateText();
            // Checked gives true, Unchecked gives false, and Indeterminate gives null, the reverse
            // of the mapping in SetValue.
            value = CheckState == CheckState.Checked ? true : CheckState == CheckState.Unchecked ? false : null;
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (changeAction != null)
            {
                changeAction(value, false);
            }
        }

        private void UpdateText()
        {
            Text = CheckState == CheckState.Checked ? "true" : CheckState == CheckState.Unchecked ? "false" : string.Empty;
        }
    }
}
