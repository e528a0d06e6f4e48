/*
 * Loop statement that holds an iterator name, the expression for the set to iterate and the body's
 * statements.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class ForEachStatementNode : StatementNode
    {
        public string IteratorName { get; set; }
        public ExpressionNode SetExpression { get; set; }
        public List<StatementNode> Body { get; set; }
    }
}
