/*
 * Abstract base that operand nodes and operator nodes in the syntax tree both derive from.
 */
using System.Collections.Generic;
using Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal abstract class SyntaxTreeNode
    {
        private ICollection<Token> tokens;
    }
}
