/*
 * A one-line text input, plus a holder type for value/display pairs. Typed text goes to
 * TextBoxChangedValidator, which gets ValidateFunction as its check and ValidatedTextChanged as
 * its callback; the callback stores the text as the value and reports it. SetValue loads a value
 * from outside, and with silent set the settingSilently flag passes the check and suppresses the
 * report. An optional list of strings becomes a suggest-style autocomplete source.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TextBoxControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    /// <summary>
    /// Pairs a stored Value with the text shown for it; Enabled starts true.
    /// </summary>
    public class EnumItem
    {
        public object Value { get; set; }
        public string DisplayValue { get; set; }
        public bool Enabled { get; set; } = true;
    }
    public class StringControl : UserControl, ITypeControl
    {
        #region Fields
        public readonly TextBox textBox;
        /// <summary>
        /// Last value from SetValue or from typing; UpdateValue reports it, so it may be a
        /// non-string object until the user types.
        /// </summary>
        private object value;
        private readonly TypeControlValueChanged changeAction;
        private bool isPassword = false;
        /// <summary>
        /// True only while a silent SetValue assigns the text.
        /// </summary>
        private bool settingSilently = false;
        #endregion

        #region Properties
        private TextBoxChangedValidator TextBoxChangedValidator { get; }
        /// <summary>
        /// Rule that the string will be validated against while the user is typing.
        /// </summary>
        public Regex StringPattern { get; set; }
        /// <summary>
        /// If the text is masked. Setting it to true hides the text behind a password character.
        /// </summary>
        public bool IsPassword
        {
            get { return isPassword; }
            set
            {
                isPassword = value;
                // Setting false only clears the flag; a password character set earlier stays on
                // the text box.
                if (isPassword)
                    textBox.PasswordChar = '•';
            }
        }
        #endregion

        #region Constructors
        public StringControl() : this(null)
        {

        }
        public StringControl(TypeControlValueChanged changed) : this(changed, null)
        {

        }

        public StringControl(TypeControlValueChanged changed, IEnumerable<string> values)
        {
            changeAction = changed;
            textBox = new TextBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                Font = new Font("Segoe UI", 8.25F)
            };
            // Created before the TextChanged handler below is attached, since that handler belongs
            // to it.
            TextBoxChangedValidator = new TextBoxChangedValidator(textBox, ValidateFunction, ValidatedTextChanged);

            Padding = new Padding(3);
            // Whenever Enabled flips either way, the back colour is reset to ControlLightLight.
            textBox.EnabledChanged += (a, c) => textBox.BackColor = Color.FromKnownColor(KnownColor.ControlLightLight);
            textBox.TextChanged += TextBoxChangedValidator.TextChanged;

            Controls.Add(textBox);

            // Without suggestion values, autocomplete stays off.
            if (values == null)
                return;

            var autoCompleteValues = new AutoCompleteStringCollection();
            // The values are enumerated once here, so later changes to the source do not reach the
            // suggestions.
            autoCompleteValues.AddRange(values.ToArray());
            textBox.AutoCompleteCustomSource = autoCompleteValues;
            textBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
        }
        #endregion

        #region Interface
        public Control Instance => this;

        public void SetValue(object currentValue, bool silent)
        {
            value = currentValue;
            // A null value becomes the reported value but leaves the old text shown.
            if (value == null)
                return;
            // In silent mode the text is assigned with the handler attached, so the validator keeps
            // it as valid text, but it is neither checked against the pattern nor reported.
            settingSilently = silent;
            textBox.Text = value.ToString();
            settingSilently = false;
        }
        #endregion

        #region Methods
        public void SetFocus()
        {
            // Puts the caret after the last character without selecting text, then reports the
            // value again.
            textBox.Select(textBox.Text.Length, 0);
            textBox.Focus();
            UpdateValue();
        }

        private bool ValidateFunction()
        {
            // IsMatch is not anchored, so a pattern "a" accepts "xay" unless it uses ^ and $.
            return settingSilently || StringPattern == null || StringPattern.IsMatch(textBox.Text);
        }

        private void ValidatedTextChanged()
        {
            if (settingSilently)
                return;
            // Typed input always replaces value with a string, even if SetValue stored another
            // type.
            value = textBox.Text;
            UpdateValue();
        }

        private void UpdateValue()
        {
            changeAction?.Invoke(value, false);
        }
        #endregion
    }
}
