/*
 * Syntax tree node recording a parse failure: it pairs the offending token with an error message,
 * and the constructor rejects a null for either.
 */
using System;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
	internal class SyntaxErrorNode : SyntaxTreeNode
	{
		public SyntaxErrorNode(Tokenizer.Token token, string errorMessage)
		{
			if (token == null) throw new ArgumentNullException("token");
			if (errorMessage == null) throw new ArgumentNullException("errorMessage");
			this.Token = token;
			this.ErrorMessage = errorMessage;
		}

		public Tokenizer.Token Token { get; private set; }

		public string ErrorMessage { get; private set; }
	}
}
