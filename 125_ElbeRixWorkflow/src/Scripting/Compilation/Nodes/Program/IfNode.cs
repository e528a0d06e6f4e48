/*
 * The first branch of a conditional block: a condition expression and the statements it guards.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class IfNode
    {
        public ExpressionNode Expression { get; set; }
        public List<StatementNode> Then { get; set; }
    }
}
