/*
 * Edits a set of string keys mapped to TemplateString values as rows of KeyValueEditorRowControl
 * hosted in a ListEditorControl inside a scrolling panel. The cue text and variable space are
 * stored here and pushed to every existing row when set, and to each row created later, whether by
 * the Dictionary setter or by the list editor's add button. Each row's AcceptableChanged, the list
 * editor's RulesChanged and each remove attempt are forwarded as this control's AcceptableChanged,
 * so a host can re-read IsAcceptable. Removing the last remaining row is refused.
 */
using ElbeRix.Controls.ListEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.KeyValue
{
    public partial class KeyValueEditorControl : UserControl
    {
        /// <summary>
        /// Kept here so that rows created later get the same cue; it starts as an empty string
        /// rather than null.
        /// </summary>
        private string keyCueText = "";
        private WorkflowVariableCollection variableSpace;

        public KeyValueEditorControl()
        {
            this.InitializeComponent();
            this.listEditor.AddButtonClick += new EventHandler<ListEditorControl.AddButtonClickEventArgs>(this.listEditor_AddButtonClick);
            this.listEditor.RemoveButtonClick += new EventHandler<ListEditorControl.RemoveButtonClickEventArgs>(this.listEditor_RemoveButtonClick);
            this.listEditor.RulesChanged += new EventHandler(this.listEditor_RulesChanged);
        }

        public string KeyCueText
        {
            get
            {
                return this.keyCueText;
            }
            set
            {
                this.keyCueText = value;

                // Cast throws if the list editor holds a content control that is not a
                // KeyValueEditorRowControl; every row this class creates is one.
                foreach (KeyValueEditorRowControl row in listEditor.RowContentControls.Cast<KeyValueEditorRowControl>())
                {
                    row.KeyCueText = value;
                }
            }
        }

        public WorkflowVariableCollection VariableSpace
        {
            get { return this.variableSpace; }
            set
            {
                this.variableSpace = value;

                foreach (KeyValueEditorRowControl row in listEditor.RowContentControls.Cast<KeyValueEditorRowControl>())
                {
                    row.VariableSpace = value;
                }
            }
        }

        public Dictionary<string, TemplateString> Dictionary
        {
            get
            {
                // When two rows share a key, the value of the later row is kept.
                Dictionary<string, TemplateString> dictionary = new Dictionary<string, TemplateString>();
                // A row with an empty key still adds an entry under the empty-string key.
                foreach (var p in this.listEditor.RowContentControls.Cast<KeyValueEditorRowControl>().Select(r => r.KeyValuePair))
                {
                    dictionary[p.Key] = p.Value;
                }
                return dictionary;
            }
            set
            {
                // Existing rows are removed from the list editor's Controls, and then one new row
                // is built for each pair, in the order the dictionary enumerates them.
                this.listEditor.Controls.Clear();

                foreach (var pair in value)
                {
                    KeyValueEditorRowControl row = new KeyValueEditorRowControl();
                    // The cue and variable space are copied from this control so that these rows
                    // match rows configured through the property setters; the AcceptableChanged
                    // subscription feeds this control's event.
                    row.KeyCueText = this.keyCueText;
                    row.KeyValuePair = pair;
                    row.VariableSpace = this.variableSpace;
                    row.AcceptableChanged += new EventHandler(row_AcceptableChanged);
                    this.listEditor.Controls.Add(row);
                }
            }
        }

        public bool IsAcceptable
        {
            get
            {
                // All returns true when there are no rows, so an empty list counts as acceptable.
                return this.listEditor.RowContentControls.Cast<KeyValueEditorRowControl>().All(c => c.IsAcceptable);
            }
        }

        public event EventHandler AcceptableChanged;
        protected void OnAcceptableChanged()
        {
            if (this.AcceptableChanged != null)
                this.AcceptableChanged(this, new EventArgs());
        }
        private void row_AcceptableChanged(object sender, EventArgs e)
        {
            this.OnAcceptableChanged();
        }

        private void listEditor_RulesChanged(object sender, EventArgs e)
        {
            this.OnAcceptableChanged();
        }

        private void listEditor_RemoveButtonClick(object sender, ListEditorControl.RemoveButtonClickEventArgs e)
        {
            // With one row left, a message box is shown and the removal is cancelled through
            // e.Cancel, which keeps at least one row; otherwise the row's handler is detached so
            // the removed row stops raising this control's event.
            if (this.listEditor.RowContentControls.Count() == 1)
            {
                MessageBox.Show("There must be at least one item");
                e.Cancel = true;
            }
            else
            {
                (e.RowControl as KeyValueEditorRowControl).AcceptableChanged -= row_AcceptableChanged;
            }

            // Raised whether or not the removal was cancelled.
            this.OnAcceptableChanged();
        }

        private void listEditor_AddButtonClick(object sender, ListEditorControl.AddButtonClickEventArgs e)
        {
            // The new row is handed back through e.ControlToAdd, configured the same way as the
            // rows built by the Dictionary setter.
            KeyValueEditorRowControl row = new KeyValueEditorRowControl();
            row.KeyCueText = this.keyCueText;
            row.AcceptableChanged += new EventHandler(row_AcceptableChanged);
            row.VariableSpace = this.variableSpace;

            e.ControlToAdd = row;
        }
    }
}
