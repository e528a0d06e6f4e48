/*
 * Exception for malformed script text, optionally carrying the offending token, which stays null
 * when none is given.
 */
using System;
using static ElbeRix.Workflow.Scripting.Compilation.Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	public class SyntaxException : Exception
	{
		public Token Token { get; private set; }

		public SyntaxException(string message, Token token = null)
			: base(message)
		{
			this.Token = token;
		}
	}
}
