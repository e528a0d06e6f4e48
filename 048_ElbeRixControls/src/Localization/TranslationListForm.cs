/*
 * Stacks one editable TranslationTextBox per language string of a DesignerLocalizedString inside a
 * borderless popup and sizes the popup to fit them. Each editor's TextChanged is re-raised by the
 * form. Return in an editor closes the form, and so does losing activation. Set-all first copies
 * one editor's text into every other editor and then closes. Each close made by this class goes
 * through CloseMe, which refreshes the owner's default-language box, so BindTwoWay must supply the
 * owner before any close can happen.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.Localization
{
    public partial class TranslationListForm : Form
    {
        public event EventHandler<DesignerLocalizedString.LanguageString> TextChanged;
                
        /// <summary>
        /// Set by BindTwoWay; CloseMe and OnDeactivate call into it.
        /// </summary>
        private LocalizedStringTextBox owner;

        public TranslationListForm()
        {
            InitializeComponent();            
        }

        internal void BindTwoWay(DesignerLocalizedString value, IVariableSpace variableSpace, LocalizedStringTextBox owner, bool allowFlowScript)
        {
            this.owner = owner;
            // Running top offset. For example, three editors 25 px high get Top values of 0, 25
            // and 50, and the form height becomes 75.
            int height = 0;
            foreach (var s in value.Strings)
            {              
                var editor = new TranslationTextBox();                
                // Placeholder is false here, so every language editor is editable.
                editor.BindTwoWay(s, variableSpace, false, allowFlowScript);

                editor.TextChanged += (sender, s1) => TextChanged?.Invoke(this, s1);

                editor.Top = height;
                editor.Width = this.panel.ClientSize.Width;                
                editor.SetAll += Editor_SetAll;
                editor.Accepted += Editor_Accepted;                
                this.panel.Controls.Add(editor);

                height += editor.Height;                                
            }
            Height = height;
        }

        /// <summary>
        /// The cast assumes the panel holds only TranslationTextBox controls, which BindTwoWay
        /// ensures. Update paints the copied texts, and the 200 ms pause keeps them visible before
        /// the form closes.
        /// </summary>
        private void Editor_SetAll(object sender, EventArgs e)
        {
            var editor = (TranslationTextBox)sender;
            var templateString = editor.TemplateString;            
            foreach (var e2 in this.panel.Controls.Cast<TranslationTextBox>())
            {
                if (e2 != editor)
                {
                    e2.BindText(templateString);
                }
            }

            this.Update();           
            System.Threading.Thread.Sleep(200);
            CloseMe();
        }

        private void CloseMe()
        {
            Close();
            owner.RefreshDefaultLanguage();
        }

        private void Editor_Accepted(object sender, EventArgs e)
        {
            CloseMe();
        }


        /// <summary>
        /// Clicking outside the form deactivates it. The owner is then told, so it can raise
        /// ClickObjectBelowEvent.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            CloseMe();
            owner.ClickBelow(this, e);
        }

        /// <summary>
        /// Does nothing when the panel holds no editors.
        /// </summary>
        public void FocusFirst()
        {
            this.panel.Controls.Cast<TranslationTextBox>()
                    .FirstOrDefault()?
                    .FocusAndSelectAll();
        }
    }
}
