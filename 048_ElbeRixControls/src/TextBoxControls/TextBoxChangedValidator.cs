/*
 * Keeps a text box's text valid by undoing each edit the validate function rejects, restoring the
 * last accepted text and caret position, and runs the given action after each accepted edit. The
 * owner must attach TextChanged to the text box; only KeyDown is subscribed here.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.TextBoxControls
{
    public class TextBoxChangedValidator
    {
        private TextBox TextBoxControl { get; }
        private Func<bool> ValidateFunction { get; }
        private Action ValidatedTextChangedAction { get; }
        private string currentValue = string.Empty;
        private int currentSelectionStart;
        private bool isCorrection;

        public TextBoxChangedValidator(TextBox textBox, Func<bool> validateFunction, Action validatedTextChangedAction)
        {
            TextBoxControl = textBox;
            ValidateFunction = validateFunction;
            ValidatedTextChangedAction = validatedTextChangedAction;
            textBox.KeyDown += TextBox_KeyDown;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Records the caret before a key is applied so a rejected keystroke can put it back:
            // "12" with the caret at 2, typing "a" gives "12a", which reverts to "12" with the
            // caret at 2.
            currentSelectionStart = TextBoxControl.SelectionStart;
        }

        /// <summary>
        /// Catch value change events and send validation to handle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextChanged(object sender, EventArgs e)
        {
            if (isCorrection)
            {
                TextBoxControl.Text = currentValue;
                TextBoxControl.SelectionStart = currentSelectionStart;
                isCorrection = false;
                return;
            }

            if (ValidateFunction.Invoke())
            {
                currentValue = TextBoxControl.Text;
                currentSelectionStart = TextBoxControl.SelectionStart;
                ValidatedTextChangedAction.Invoke();
            }
            else
            {
                // Clearing the text raises TextChanged again if the text was not already empty,
                // and that call takes the branch above to write back the last accepted text.
                isCorrection = true;
                TextBoxControl.Text = "";
            }
        }
    }
}
