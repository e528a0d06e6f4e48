/*
 * Statement that holds an exception from the parser within the statement list.
 */
using System;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class ParserErrorNode : StatementNode
    {
        public Exception ParserError { get; set; }
    }
}
