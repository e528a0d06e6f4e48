/*
 * Abstract root of all syntax tree nodes, holding a private token collection.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal abstract class SyntaxTreeNode
    {
        ICollection<Tokenizer.Token> tokens;
    }
}
