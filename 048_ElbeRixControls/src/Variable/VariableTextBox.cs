/*
 * Text box that checks every edit against the workflow variable-naming rules and shows a red
 * tooltip while the text is invalid. When focus leaves, it puts back the last valid text, or
 * empties the box if the current text is invalid.
 */
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Controls.ToolTips;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace ElbeRix.Controls.Variable
{
    public class VariableTextBox : CueTextBox
    {
        private readonly ColorToolTip invalidVariableToolTip = new ColorToolTip
        {
            ForeColor = Color.Red
        };

        /// <summary>
        /// Null whenever the current text is invalid, so leaving the box then clears it.
        /// </summary>
        private string lastValidTextValue;

        public VariableTextBox()
        {
            ToolTipMessage = "Invalid variable name";

            TextChanged += VariableTextBox_TextChanged;
            Leave += VariableTextBox_Leave;
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip is created and owned by this control, so it is disposed with it.
            if (disposing) invalidVariableToolTip.Dispose();

            base.Dispose(disposing);
        }

        public string ToolTipMessage { get; set; }

        public static bool IsValidVariableName(string variableName)
        {
            return WorkflowVariable.IsValidVariableName(variableName, true);
        }

        private void VariableTextBox_TextChanged(object sender, EventArgs e)
        {
            if (IsValidVariableName(Text))
            {
                lastValidTextValue = Text;
                invalidVariableToolTip.Hide(this);
            }
            else
            {
                lastValidTextValue = null;
                // The tooltip appears 30 pixels above the control's top-left corner.
                invalidVariableToolTip.Show(ToolTipMessage, this, 0,-30);
            }
        }

        private void VariableTextBox_Leave(object sender, EventArgs e)
        {
            // Revert to last valid or empty value
            Text = lastValidTextValue;
        }
    }
}
