/*
 * One editable pair: a cue text box for the key and a single-line code editor for the
 * TemplateString value, whose tokenizer is rebuilt from the assigned variable space. The row is
 * acceptable only while the key box has text, and every key edit raises AcceptableChanged so a
 * parent can check again. Tab moves from the key box to the value editor, and from the value
 * editor to the next row's key box in the enclosing ListEditorControl.
 */
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.KeyValue
{
    public partial class KeyValueEditorRowControl : UserControl
    {
        public KeyValueEditorRowControl()
        {
            this.InitializeComponent();
            this.valueEditor.ConfigureStandardBehaviour();
            // Until VariableSpace is set, the editor tokenizes against an empty variable
            // collection.
            this.valueEditor.Tokenizer = new TemplateStringTokenizer(WorkflowVariableCollection.Empty());
            this.keyTextBox.TextChanged += new EventHandler(keyTextBox_TextChanged);
        }

        public KeyValuePair<string, TemplateString> KeyValuePair
        {
            get
            {
                // A new TemplateString is built from the editor text on every read, so each caller
                // gets its own instance.
                return new KeyValuePair<string, TemplateString>(this.keyTextBox.Text, new TemplateString(this.valueEditor.Text));
            }
            set
            {
                this.keyTextBox.Text = value.Key;
                this.valueEditor.Text = value.Value.ToString();
            }
        }

        private WorkflowVariableCollection variableSpace;
        public WorkflowVariableCollection VariableSpace
        {
            get { return this.variableSpace; }
            set
            {
                this.variableSpace = value;
                this.valueEditor.Tokenizer = new TemplateStringTokenizer(value);
            }
        }


        public bool IsAcceptable
        {
            get
            {
                // Only the key is checked; an empty value is accepted.
                return this.keyTextBox.TextLength > 0;
            }
        }

        public event EventHandler AcceptableChanged;
        public string KeyCueText
        {
            get
            {
                return this.keyTextBox.Cue;
            }
            set
            {
                this.keyTextBox.Cue = value;
            }
        }

        protected void OnAcceptableChanged()
        {
            if (this.AcceptableChanged != null)
                this.AcceptableChanged(this, new EventArgs());
        }

        private void keyTextBox_TextChanged(object sender, EventArgs e)
        {
            this.OnAcceptableChanged();
        }

        /// <summary>
        /// This is protected, yet ProcessDialogKey calls it on sibling rows, which C# allows from
        /// within the same class.
        /// </summary>
        protected void FocusKeyTextBox()
        {
            this.keyTextBox.Focus();
            this.keyTextBox.SelectAll();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                // Tab pressed anywhere other than the value editor moves focus to the value editor
                // and selects its text.
                if (!this.valueEditor.Focused)
                {
                    this.valueEditor.Focus();
                    this.valueEditor.SelectAll();
                }
                else
                {
                    // Rows are taken in the list editor's order. On the last row the incremented
                    // index reaches the count, so focus stays where it is, but Tab is still
                    // consumed by returning true.
                    var rows = this.FindParentControl<ListEditor.ListEditorControl>().RowContentControls.ToList();
                    int currentIndex = rows.IndexOf(this);
                    if (++currentIndex < rows.Count)
                        (rows[currentIndex] as KeyValueEditorRowControl).FocusKeyTextBox();
                }

                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
