/*
 * Compilation error that may carry the offending token; Token is null when the thrower supplies
 * none.
 */
using System;
using Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    public class SyntaxException : Exception
    {
        public SyntaxException(string message, Token token = null) : base(message)
        {
            Token = token;
        }

        public Token Token { get; private set; }
    }
}
