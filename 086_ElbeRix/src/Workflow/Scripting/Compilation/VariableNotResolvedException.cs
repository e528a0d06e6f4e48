/*
 * Keeps the unresolved name and embeds it in the message. SymbolNode throws it, without a token,
 * when a name is neither a scope variable nor a library function.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    public class VariableNotResolvedException : SyntaxException
    {
        public VariableNotResolvedException(string variableName, Token token = null) : base (string.Format("Cannot resolve variable '{0}'", variableName), token)
        {
            VariableName = variableName;
        }

        public string VariableName { get; private set; }
    }
}
