/*
 * Edits one "name = value" assignment row: nameBox holds the target variable and rvalueBox a
 * template string. Each edit of the value re-parses it and, when it is a single expression, checks
 * it against the variable space off the UI thread, then shows the resulting type in the name box.
 * Tab moves from the name box to the value box, then on to the next row's name box in the parent
 * list editor. SetVariableSpace supplies the space used for checking and tokenizing.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Controls.Variable;
using ElbeRix.Controls.ListEditor;

namespace ElbeRix.Controls.Assignment
{
    public partial class AssignmentRowEditorControl : UserControl
    {
        /// <summary>
        /// Set only by SetVariableSpace; until then it is null, and the expression check receives
        /// null.
        /// </summary>
        private IVariableSpace variableSpace;

        public AssignmentRowEditorControl()
        {
            InitializeComponent();

            rvalueBox.TextChanged += rvalueBox_TextChanged;
            rvalueBox.ConfigureStandardBehaviour();
        }

        /// <summary>
        /// Tab is always consumed. From any other child it jumps to the value box and selects its
        /// text. From the value box it moves to the next row's name box, and on the last row it
        /// does nothing.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                if (!rvalueBox.Focused)
                {
                    rvalueBox.Focus();
                    rvalueBox.SelectAll();
                }
                else
                {
                    List<Control> controls = GetParentListBox().RowContentControls.ToList();
                    int index = controls.IndexOf(this);
                    if (++index < controls.Count)
                    {
                        controls[index].Cast<AssignmentRowEditorControl>().FocusTargetTextBox();
                    }
                }
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private ListEditorControl GetParentListBox()
        {
            return ControlHelper.FindParentControl<ListEditorControl>(this);
        }

        private async void rvalueBox_TextChanged(object sender, EventArgs e)
        {
            await UpdateVariableNameTextBoxType();
        }

        public void FocusTargetTextBox()
        {
            nameBox.GainFocus();
        }

        /// <summary>
        /// Only a single expression gets a type; any other text leaves Untyped. Check runs on the
        /// thread pool and its errors are swallowed, so an invalid expression still reaches the
        /// assignment below. Code after the await resumes on the UI context, where nameBox is
        /// updated.
        /// </summary>
        private async Task UpdateVariableNameTextBoxType()
        {
            var templStr = new TemplateString(rvalueBox.Text, FlowScriptContext.LatestVersion);
            if (templStr.IsSingleExpression)
            {
                FlowScriptExpression expr2 = templStr.GetSingleExpression();
                await Task.Run(async delegate
                {
                    try
                    {
                        await expr2.Check(variableSpace);
                    }
                    catch
                    {
                    }
                });
                // Uses the return variable's Type, with Untyped as the fallback passed to Return.
                nameBox.VariableType = expr2.ReturnVariable.Return((WorkflowVariable v) =>
                    v.Type, WorkflowVariable.VariableType.Untyped);
            }
            else
            {
                nameBox.VariableType = WorkflowVariable.VariableType.Untyped;
            }
        }

        public string Lvalue
        {
            get
            {
                return nameBox.Text;
            }
            set
            {
                nameBox.Text = value;
            }
        }

        public TemplateString Rvalue
        {
            get
            {
                return new TemplateString(rvalueBox.Text, FlowScriptContext.LatestVersion);
            }
            set
            {
                rvalueBox.Text = value.ToString();
                // Not awaited: the setter returns at once, and the task from the empty
                // continuation is discarded.
                _ = UpdateVariableNameTextBoxType().ContinueWith(delegate (Task t)
                {
                });
            }
        }

        public void SetVariableSpace(IVariableSpace variableSpace)
        {
            this.variableSpace = variableSpace;
            // Replaces the WordTokenizer set in the designer with one bound to this space.
            this.rvalueBox.Tokenizer = new TemplateStringTokenizer(variableSpace, null, false, null);
        }
    }
}
