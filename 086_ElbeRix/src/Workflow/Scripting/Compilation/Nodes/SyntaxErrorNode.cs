/*
 * Records a syntax error as a syntax tree node that pairs a tokenizer token with an error message,
 * both fixed after construction.
 */
using ElbeRix.Workflow.Scripting.Compilation.Nodes.CSharpGrammar;
using System;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    class SyntaxErrorNode : SyntaxTreeNode
    {
        public SyntaxErrorNode(Tokenizer.Token token, string errorMessage)
        {
            // Only null is rejected here, so an empty error message is still accepted.
            if (token == null) { throw new ArgumentNullException("token"); }
            if (errorMessage == null) { throw new ArgumentNullException("errorMessage"); }

            Token = token;
            ErrorMessage = errorMessage;
        }

        public Tokenizer.Token Token { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}
