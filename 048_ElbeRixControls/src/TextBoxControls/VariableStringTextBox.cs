/*
 * Hosts a docked code editor 21 pixels high for one line of template text. Setting VariableSpace
 * rebuilds the editor's tokenizer against that space.
 */
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.TextBoxControls
{
    /// <summary>
    /// A one-line code editor for template text with expressions over VariableSpace.
    /// </summary>
    public class VariableStringTextBox : UserControl
    {
        private IVariableSpace variableSpace;

        public VariableStringTextBox()
        {
            CodeEditor = new CodeEditorControl { Dock = DockStyle.Fill };
            CodeEditor.ConfigureStandardBehaviour();
            Height = 21;
            Controls.Add(CodeEditor);
        }

        public CodeEditorControl CodeEditor { get; }

        public IVariableSpace VariableSpace
        {
            get => variableSpace;
            set
            {
                variableSpace = value;
                // Each assignment installs a new tokenizer, so changing the space re-binds
                // checking and completion to it.
                CodeEditor.ConfigureTokenizer(value);
            }
        }
    }
}
