/*
 * Syntax error for an unknown variable name. The name is kept apart from the formatted message so
 * callers can read it directly.
 */
using static ElbeRix.Workflow.Scripting.Compilation.Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	public class VariableNotResolvedException : SyntaxException
	{
		public VariableNotResolvedException(string variableName, Token token = null)
			: base(string.Format("Cannot resolve variable '{0}'", variableName), token)
		{
			this.VariableName = variableName;
		}

		public string VariableName { get; private set; }
	}
}
