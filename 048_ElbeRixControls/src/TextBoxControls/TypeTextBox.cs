using System;

namespace ElbeRix.Controls.TextBoxControls
{
    /// <summary>
    /// Base for controls that handle type specific input
    /// </summary>
    public class TypeTextBox : CueTextBox
    {
        private TextBoxChangedValidator TextBoxChangedValidator { get; }

        protected TypeTextBox()
        {
            // Validate is virtual, so this delegate calls a derived override such as
            // NumericControl's.
            TextBoxChangedValidator = new TextBoxChangedValidator(this, Validate, UpdateValue);
            TextChanged += TextBoxChangedValidator.TextChanged;
        }

        /// <summary>
        /// Test if input is valid
        /// </summary>
        /// <returns></returns>
        protected virtual bool Validate()
        {
            return true;
        }

        private void UpdateValue()
        {
            ValidatedTextChanged?.Invoke();
        }

        /// <summary>
        /// Raised only after the text passes Validate.
        /// </summary>
        protected event Action ValidatedTextChanged;
    }
}
