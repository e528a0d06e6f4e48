/*
 * Provides two value editors that implement ITypeControl and report values through a
 * TypeControlValueChanged callback stored by Bind or assigned before it. EmptyOrDefaultControl
 * shows the display name of an EmptyOrDefaultValue, built from a type and enum values, in a
 * disabled text box. It only passes that object to the callback when SetFocus is called.
 * ScriptControl wraps a code editor: focused edits become its value and are pushed with true as
 * the second argument. Return, Ctrl+S or losing focus raise FocusChanged. In both classes nothing
 * is reported until Bind has stored a callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Util;

namespace ElbeRix.Controls.TypeControls
{
    public partial class EmptyOrDefaultControl : UserControl, ITypeControl
    {
        /// <summary>
        /// Null until Bind runs, so SetFocus reports nothing before that.
        /// </summary>
        private TypeControlValueChanged changeAction;
        private EmptyOrDefaultValue EmptyOrDefault { get; set; }

        public EmptyOrDefaultControl()
        {
            InitializeComponent();
        }

        public void Bind(Type controlType, List<string> enumValues, TypeControlValueChanged changed)
        {
            changeAction = changed;
            // A new value object is built on every Bind, so rebinding replaces what SetFocus later
            // reports.
            EmptyOrDefault = new EmptyOrDefaultValue(controlType, enumValues);
            textBox1.Text = TypeOrScriptValue.GetDisplayName(EmptyOrDefault.Value);
        }

        public void SetValue(object currentValue, bool silent)
        {
        }

        public void SetFocus()
        {
            if (changeAction != null)
            {
                // Passes the EmptyOrDefaultValue object itself, not its Value, with false as the
                // second argument.
                changeAction.Invoke(EmptyOrDefault, false);
            }
        }

        public Control Instance
        {
            get { return this; }
        }
    }

    public class ScriptControl : TextBoxControls.VariableStringTextBox, ITypeControl
    {
        private object value;
        private TypeControlValueChanged changeAction;

        public ScriptControl()
        {
            // These handlers are attached once here; SetValue detaches only TextChanged, and only
            // for the duration of a silent update.
            CodeEditor.TextChanged += CodeEditor_TextChanged;
            CodeEditor.KeyUp += ValueTextBoxOnKeyUp;
            CodeEditor.LostFocus += ValueTextBoxOnLostFocus;
        }

        void ValueTextBoxOnKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            // Return and Ctrl+S raise the same FocusChanged event as losing focus, so a listener
            // can treat either key as a commit.
            if (keyEventArgs.KeyCode == Keys.Return || (keyEventArgs.KeyCode == Keys.S && keyEventArgs.Control))
            {
                if (FocusChanged != null) FocusChanged(this, EventArgs.Empty);
            }
        }

        private void ValueTextBoxOnLostFocus(object sender, EventArgs eventArgs)
        {
            if (FocusChanged != null) FocusChanged(this, EventArgs.Empty);
        }

        public event EventHandler FocusChanged;

        public void Bind(Flow.Engine.Model.Variables.IVariableSpace variableSpace, TypeControlValueChanged changed)
        {
            VariableSpace = variableSpace;
            changeAction = changed;
        }

        public void SetValue(object currentValue, bool silent = false)
        {
            value = currentValue;
            // The detach matters when the editor has focus; when it does not,
            // CodeEditor_TextChanged ignores the change anyway.
            if (silent)
            {
                CodeEditor.TextChanged -= CodeEditor_TextChanged;
            }
            CodeEditor.Text = value != null ? value.ToString() : string.Empty;
            if (silent)
            {
                CodeEditor.TextChanged += CodeEditor_TextChanged;
            }
        }

        /// <summary>
        /// Null whenever the stored value is not a string, even though the editor still shows that
        /// value's ToString text.
        /// </summary>
        public string ScriptText { get { return value as string; } }

        public void SetFocus()
        {
            Focus();
            UpdateValue();
        }

        public Control Instance
        {
            get { return this; }
        }

        private void CodeEditor_TextChanged(object sender, EventArgs e)
        {
            var editor = sender as Flow.Designer.CodeEditor.CodeEditorControl;
            // Only typing into a focused CodeEditorControl counts; text set while the editor is
            // unfocused leaves value unchanged and reports nothing.
            if (editor == null || !editor.Focused)
            {
                return;
            }
            value = editor.Text;
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (changeAction != null)
            {
                // True as the second argument marks this as a script value, unlike the other type
                // controls, which pass false.
                changeAction(value, true);
            }
        }
    }
}
