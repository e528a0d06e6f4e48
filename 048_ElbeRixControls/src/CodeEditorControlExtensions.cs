using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls
{
    /// <summary>
    /// The designer's set-up of its code editors.
    /// </summary>
    public static class CodeEditorControlExtensions
    {
        /// <summary>
        /// While typing, the quick lexer colours the text at once and the editor's tokenizer
        /// refines it in the background.
        /// </summary>
        public static void ConfigureStandardBehaviour(this CodeEditorControl editor)
        {
            editor.QuickTokenizer = new QuickLexer();
        }

        /// <summary>
        /// Template text whose expressions are checked and completed against the variables.
        /// </summary>
        public static void ConfigureTokenizer(this CodeEditorControl editor, IVariableSpace variableSpace)
        {
            editor.Tokenizer = new TemplateStringTokenizer(variableSpace, null);
        }
    }
}
