/*
 * Edits one language's text, showing a language-code label, a code editor, and a set-all button
 * that appears only while the editor has focus and CanSetAll is true. After BindTwoWay ties the
 * control to a LanguageString, every editor text change is written back into that string and
 * re-raised as TextChanged. In placeholder mode the editor is read-only, and a mouse-down on the
 * control raises PlaceholderClicked instead. Return raises Accepted, while Ctrl+Return or the
 * button raises SetAll; the containing control decides what those mean.
 */
using System;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Controls.Localization
{
    public partial class TranslationTextBox : UserControl
    {
        private bool isPlaceholder;
        public event EventHandler PlaceholderClicked;
        public event EventHandler<DesignerLocalizedString.LanguageString> TextChanged;
        public event EventHandler SetAll;
        public event EventHandler Accepted;

        /// <summary>
        /// Null until BindTwoWay; while it is null, editor changes are neither stored nor reported.
        /// </summary>
        private DesignerLocalizedString.LanguageString value;
        /// <summary>
        /// Ensures ConfigureStandardBehaviour runs only once, even when BindTwoWay is called
        /// several times with allowFlowScript true.
        /// </summary>
        private bool hasConfiguredStandardBehaviour;
        private ToolTip setAllTooltip;

        private bool canSetAll = true;

        public TranslationTextBox()
        {
            InitializeComponent();
            editor.GotFocus += Editor_GotFocus;
            editor.LostFocus += Editor_LostFocus;
            editor.ReturnKey += Editor_ReturnKey;
            editor.TextChanged += Editor_TextChanged;
            setAllTooltip = new ToolTip();
            setAllTooltip.SetToolTip(setAllButton, "Ctrl-Enter");

        }

        /// <summary>
        /// A null text shows as an empty editor. The label shows the upper-cased code, so "de"
        /// becomes "DE", and LanguageCode lowercases it back.
        /// </summary>
        public void BindTwoWay(DesignerLocalizedString.LanguageString languageString, IVariableSpace variableSpace, bool isPlaceholder, bool allowFlowScript)
        {
            if (allowFlowScript && !hasConfiguredStandardBehaviour)
            {
                editor.ConfigureStandardBehaviour();
                hasConfiguredStandardBehaviour = true;
            }
            value = languageString;
            if (allowFlowScript)
            {
                // The tokenizer is configured with the variable space only when flow script is
                // allowed.
                editor.ConfigureTokenizer(variableSpace);
            }
            editor.SupportsFlowScriptPopUp = false;
            editor.Text = languageString.Text ?? "";
            langLabel.Text = languageString.LanguageCode.ToUpper();
            this.isPlaceholder = isPlaceholder;
            if (isPlaceholder)
            {
                editor.IsEditable = false;                
            }

        }

        public void UpdateVariableSpace(IVariableSpace variableSpace)
        {
            editor.ConfigureTokenizer(variableSpace);
        }

        /// <summary>
        /// Only placeholder mode reacts here; otherwise a mouse-down on the control's own surface
        /// raises nothing.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {            
            if (isPlaceholder)
            {
                PlaceholderClicked?.Invoke(this, e);
            }
        }

        public void BindText(TemplateString value)
        {
            editor.Text = value.ToString();
        }

        public bool IsEditorTextEmpty()
        {
            return string.IsNullOrEmpty(editor.Text);
        }

        /// <summary>
        /// Built from the current editor text through TemplateString's explicit conversion.
        /// </summary>
        public TemplateString TemplateString => (TemplateString)editor.Text;
        
        public void FocusAndSelectAll()
        {
            editor.Focus();
            editor.SelectAll();
        }

        public bool CanSetAll
        {
            get { return canSetAll; }
            set { canSetAll = value; }
        }

        public string LanguageCode => langLabel.Text.ToLower();

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            if (value != null)
            {
                // Writes straight into the bound LanguageString, so the shared
                // DesignerLocalizedString holds the edit before TextChanged is raised.
                value.Text = editor.Text;
                TextChanged?.Invoke(this, value);
            }
        }

        private void Editor_GotFocus(object sender, EventArgs e)
        {
            editor.SelectAll();

            if (CanSetAll)
            {
                // Pulls the editor's right edge one pixel left of the button. With the designer
                // layout (button 226 to 265), the editor ends at 225 while focused.
                editor.SetRight(setAllButton.Left - 1);
                setAllButton.Visible = true;
            }
        }

        private void Editor_LostFocus(object sender, EventArgs e)
        {
            // Restores the editor's right edge to the button's right edge, 265 in the designer
            // layout, because the button is hidden again.
            editor.SetRight(setAllButton.Right);
            setAllButton.Visible = false;
        }

        private void Editor_ReturnKey(object sender, EventArgs e)
        {            
            // Checks the Control modifier state at the moment Return is handled.
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                SetAll?.Invoke(this, new EventArgs());
            }
            else
            {
                Accepted?.Invoke(this, new EventArgs());
            }
        }

        private void setAllButton_Click(object sender, EventArgs e)
        {
            SetAll?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Same effect as a mouse-down in placeholder mode, but can be triggered from code.
        /// </summary>
        internal void ShowDropDown()
        {
            if (isPlaceholder)
            {
                PlaceholderClicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
