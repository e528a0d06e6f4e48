/*
 * Edits a multi-language string in one line by showing the default language's text in an embedded
 * TranslationTextBox. When the bound value holds more than one language string, that box becomes a
 * read-only placeholder, and clicking it opens a borderless TranslationListForm over this control
 * with one editor per language. BindTwoWay must run before the list can open, because
 * ShowTranslationList reads Value, variableSpace and allowFlowScript. Text changes from the
 * embedded box and from the list are both re-raised through this control's TextChanged. When the
 * list closes, it calls RefreshDefaultLanguage so the embedded box shows edits made in the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Controls.Localization
{
    public partial class LocalizedStringTextBox : UserControl
    {
        /// <summary>
        /// Raised by ClickBelow, which the open list form calls when it loses activation.
        /// </summary>
        public event EventHandler ClickObjectBelowEvent;
        /// <summary>
        /// Raised with this control as sender when the translation list form closes.
        /// </summary>
        public event EventHandler Closed;
        
        /// <summary>
        /// Never null once BindTwoWay or UpdateVariableSpace has run, because a null argument falls
        /// back to an empty variable collection; the list form receives it.
        /// </summary>
        private IVariableSpace variableSpace;
        private string defaultLanguage;
        private bool allowFlowScript;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        // A bit hacky this - but the idea is to reduce flickering when single clicking
        // on a field that was already in focus. It basically ignores the set focus
        // event
        protected override void WndProc(ref Message m)
        {
            const int WM_SETFOCUS = 0x07;
            if (m.Msg == WM_SETFOCUS)
            {
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Declared with the same name as Control.TextChanged, so it hides the inherited event and
        /// carries the language string that changed.
        /// </summary>
        public event EventHandler<DesignerLocalizedString.LanguageString> TextChanged;

        public LocalizedStringTextBox()
        { 
            InitializeComponent();
            defaultTranslationBox.PlaceholderClicked += DefaultTranslationBox_PlaceholderClicked;
            defaultTranslationBox.TextChanged += OnDefaultTranslationBoxOnTextChanged;
        }

        private void OnDefaultTranslationBoxOnTextChanged(object sender, DesignerLocalizedString.LanguageString languageString)
        {
            TextChanged?.Invoke(this, languageString);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null value. The embedded box becomes a placeholder
        /// only when the value holds more than one string after SetLanguages has run.
        /// </summary>
        public void BindTwoWay(IEnumerable<string> languages, DesignerLocalizedString value, IVariableSpace variableSpaceOrNull, string defaultLanguage, bool allowFlowScript = true)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.allowFlowScript = allowFlowScript;
            this.defaultLanguage = defaultLanguage;
            // Runs before Value is stored and before Strings.Count is read, so both the
            // placeholder decision and the default-language lookup see the adjusted language set.
            value.SetLanguages(languages);
            Value = value;
            variableSpace = variableSpaceOrNull ?? WorkflowVariableCollection.Empty();
            // Keeps the set-all button hidden when the embedded box gains focus; only the editors
            // in the list form show it.
            defaultTranslationBox.CanSetAll = false;            
            defaultTranslationBox.BindTwoWay(Value.GetLanguageStringOrNull(defaultLanguage), variableSpaceOrNull, 
                value.Strings.Count > 1,
                this.allowFlowScript);
        }

        public void UpdateVariableSpace(IVariableSpace variableSpaceOrNull)
        {
            variableSpace = variableSpaceOrNull ?? WorkflowVariableCollection.Empty();
            defaultTranslationBox.UpdateVariableSpace(variableSpace);
        }

        // the purpose of this is to give a new click event so that we can
        // potential close the form that was open. this is prompted by the fact
        // that the click event is not fired when clicking outside this control
        // if it was a "window level click"
        public void ClickBelow(object sender, EventArgs e)
        {
            ClickObjectBelowEvent?.Invoke(sender, e);
        }

        public bool IsTranslationBoxTextEmpty()
        {
            return defaultTranslationBox.IsEditorTextEmpty();
        }

        /// <summary>
        /// Wraps raw text in a TemplateString and puts it into the embedded editor.
        /// </summary>
        public void BindTranslationBoxText(string text)
        {
            defaultTranslationBox.BindText(new TemplateString(text));
        }

        public DesignerLocalizedString Value { get; private set; }

        private void DefaultTranslationBox_PlaceholderClicked(object sender, EventArgs e)
        {
            ShowTranslationList();
        }

        /// <summary>
        /// The list form takes this control's width and gets the bound value and this control as
        /// owner, so it can refresh the default box when it closes.
        /// </summary>
        private void ShowTranslationList()
        {            
            var list = new TranslationListForm
            {
                Width = Width
            };
            list.BindTwoWay(Value, variableSpace, this, allowFlowScript);
            // Both forwarded events use this control as sender, so subscribers cannot tell a list
            // edit from an embedded-box edit by sender.
            list.TextChanged += (sender, s) => TextChanged?.Invoke(this, s);
            list.Closed += (sender, args) => Closed?.Invoke(this, EventArgs.Empty);
            // Location is relative to Parent, so Parent.PointToScreen gives this control's
            // top-left in screen coordinates, and the round trip through the form keeps it. For
            // example, a control at (10,20) in a parent at screen (100,200) yields (110,220), so
            // the list opens over the control.
            var pt = FindForm().PointToClient(Parent.PointToScreen(Location));
            var pos = FindForm().PointToScreen(new Point(pt.X, pt.Y));
            list.Show();
            list.Location = pos;
            list.FocusFirst();
        }

        /// <summary>
        /// Re-reads the default language's text from Value, converting it to TemplateString, so
        /// edits made in the list appear in the embedded box.
        /// </summary>
        internal void RefreshDefaultLanguage()
        {
            defaultTranslationBox.BindText((TemplateString)Value[defaultLanguage]);
        }
    }
}
