/*
 * Defines the exceptions raised when a script cannot be compiled or evaluated: a syntax error that
 * may carry the token where it arose, and a subtype for an unresolved variable that also keeps the
 * variable's name.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
	using Token = Tokenizer.Token;

    public class SyntaxException : Exception
    {
        public Token Token { get; private set; }

        public SyntaxException(string message, Token token) : base(message)
        {
            this.Token = token;
        }

        /// <summary>
        /// Used where no token is at hand, such as evaluation failures, so Token is null and
        /// handlers must check it.
        /// </summary>
        public SyntaxException(string message) : base(message)
        {
            this.Token = null;
        }
    }

    public class VariableNotResolvedException : SyntaxException
    {
        public VariableNotResolvedException(string variableName, Token token) : base(string.Format("Cannot resolve variable '{0}'", variableName), token)
        {
            this.VariableName = variableName;
        }

        public VariableNotResolvedException(string variableName) : base(string.Format("Cannot resolve variable '{0}'", variableName))
        {
            this.VariableName = variableName;
        }

        public string VariableName { get; private set; }
    }
}
