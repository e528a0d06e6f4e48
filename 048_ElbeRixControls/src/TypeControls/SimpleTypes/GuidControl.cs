/*
 * Edits a Guid as text in a TypeTextBox with the cue "paste GUID". The overridden Validate accepts
 * empty text or any text Guid.TryParse reads. On each ValidatedTextChanged the text is parsed into
 * guidValue, with null for empty or unreadable text. The value is reported through the callback
 * with false.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    internal class GuidControl : TextBoxControls.TypeTextBox, ITypeControl
    {
        private object guidValue;
        private readonly TypeControlValueChanged changeAction;

        /// <summary>
        /// With no callback stored, this instance never reports its value.
        /// </summary>
        public GuidControl()
        {
            ValidatedTextChanged += GuidControl_ValidatedTextChanged;
            Cue = "paste GUID";
        }

        public GuidControl(TypeControlValueChanged changed)
        {
            changeAction = changed;
            ValidatedTextChanged += GuidControl_ValidatedTextChanged;
            Cue = "paste GUID";
        }

        public Control Instance
        {
            get { return this; }
        }

        public void SetValue(object currentValue, bool silent)
        {
            if (silent)
            {
                ValidatedTextChanged -= GuidControl_ValidatedTextChanged;
            }
            guidValue = currentValue;
            // Null changes the stored value but leaves any existing text in the box.
            if (guidValue != null)
            {
                Text = guidValue.ToString();
            }
            if (silent)
            {
                ValidatedTextChanged += GuidControl_ValidatedTextChanged;
            }
        }

        public void SetFocus()
        {
            // The caret goes to the end of the text before focusing, so pasted text is appended
            // rather than replacing a selection.
            Select(Text.Length, 0);
            Focus();
            UpdateValue();
        }

        private void GuidControl_ValidatedTextChanged()
        {
            // The success flag is ignored; since TryParse sets its result to null first,
            // unreadable text yields null.
            TryParse(out guidValue);
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (changeAction != null)
            {
                changeAction(guidValue, false);
            }
        }

        protected override bool Validate()
        {
            object pr;
            return TryParse(out pr);
        }

        private bool TryParse(out object result)
        {
            result = null;
            if (string.IsNullOrEmpty(Text))
            {
                // Empty text is valid and means no Guid, so the reported value is null.
                return true;
            }

            Guid parsedvalue;
            // Guid.TryParse accepts the standard layouts, such as 32 hex digits with or without
            // hyphens or braces.
            if (!Guid.TryParse(Text, out parsedvalue))
            {
                return false;
            }
            result = parsedvalue;
            return true;
        }
    }
}
