/*
 * String entry control wrapping a padded, docked, borderless TextBox, with optional regex
 * validation, password masking and autocomplete suggestions. Text changes go through
 * TextBoxChangedValidator, which consults ValidateFunction and calls ValidatedTextChanged. That
 * handler copies the text into value and invokes the change callback. settingSilently is the
 * shared flag: SetValue raises it only while writing text, so the write passes validation and is
 * not reported. Ctrl shortcuts are intercepted and applied to the inner box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Controls.TextBoxControls;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    public class StringControl : UserControl, ITypeControl
    {
        private object value;
        private readonly TypeControlValueChanged changeAction;
        public readonly TextBox textBox;

        private bool isPassword;
        private bool settingSilently;

        private TextBoxChangedValidator TextBoxChangedValidator { get; }

        public Regex StringPattern { get; set; }

        public bool IsPassword
        {
            get => isPassword;

            set
            {
                isPassword = value;

                if (isPassword)
                {
                    textBox.PasswordChar = '•';
                }
            }
        }

        /// <summary>
        /// Chains to the full constructor with no callback and no suggestion list.
        /// </summary>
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
                Font = new Font("Segoe UI", 8.25f),
            };

            // The validator sits between the text box and ValidatedTextChanged. In silent mode
            // SetValue keeps its handler attached, so the validator keeps the text as valid text,
            // but the text is neither checked nor reported.
            TextBoxChangedValidator = new TextBoxChangedValidator(textBox, ValidateFunction, ValidatedTextChanged);

            Padding = new Padding(3);

            textBox.EnabledChanged += OnTextBoxOnEnabledChanged;
            textBox.TextChanged += TextBoxChangedValidator.TextChanged;

            Controls.Add(textBox);

            // Without suggestion values, the autocomplete settings stay at their defaults.
            if (values == null)
            {
                return;
            }

            var acsc = new AutoCompleteStringCollection();

            // The values are enumerated once into an array. Suggest mode shows matching entries in
            // a drop-down without completing the text inline.
            acsc.AddRange(values.ToArray());
            textBox.AutoCompleteCustomSource = acsc;
            textBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
        }

        private void OnTextBoxOnEnabledChanged(object sender, EventArgs e)
        {
            // The background is reset on every enabled change, whether the box is being enabled or
            // disabled.
            textBox.BackColor = Color.FromKnownColor(KnownColor.ControlLightLight);
        }

        public Control Instance => this;

        public void SetValue(object currentValue, bool silent)
        {
            value = currentValue;

            // A null value leaves the text and the silent flag untouched.
            if (value == null)
            {
                return;
            }

            // TextChanged is raised synchronously during the assignment below, so the validator
            // sees the flag before it is cleared.
            settingSilently = silent;
            textBox.Text = value.ToString();
            settingSilently = false;
        }

        public void SetFocus()
        {
            textBox.Select(textBox.Text.Length, 0);
            textBox.Focus();
            UpdateValue();
        }

        private bool ValidateFunction()
        {
            // Example: with pattern ^\d+$, "12a" fails and "12" passes. With no pattern, any text
            // passes.
            return settingSilently || StringPattern == null || StringPattern.IsMatch(textBox.Text);
        }

        private void ValidatedTextChanged()
        {
            if (settingSilently)
            {
                return;
            }

            // value becomes the text as a string, even if SetValue had stored an object of another
            // type.
            value = textBox.Text;
            UpdateValue();
        }

        private void UpdateValue()
        {
            changeAction?.Invoke(value, false);
        }

        /// <summary>
        /// Command keys are handled before the focused child receives them. Each listed Ctrl
        /// shortcut acts on the inner box and returns true so it is not handled again.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.A | Keys.Control:
                    textBox.SelectAll();
                    return true;
                case Keys.C | Keys.Control:
                    textBox.Copy();
                    return true;
                case Keys.V | Keys.Control:
                    textBox.Paste();
                    return true;
                case Keys.X | Keys.Control:
                    textBox.Cut();
                    return true;
                case Keys.Z | Keys.Control:
                    textBox.Undo();
                    return true;
                default:
                    // All other keys fall through to the default processing.
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}
