/*
 * Conditional statement made of one if branch and any number of else-if branches, each with a
 * condition and statements. It may also have an else branch, which holds statements only.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class ConditionalBlockNode : StatementNode
    {
        public ConditionalBlockNode()
        {
            // Starts empty, so a block without else-if branches has an enumerable list rather than
            // null.
            ElseIf = new List<ElseIfNode>();   
        }

        public IfNode If { get; set; }
        public List<ElseIfNode> ElseIf { get; set; } 
        public ElseNode Else { get; set; } 
    }

    internal class ElseIfNode
    {
        public ExpressionNode Expression { get; set; }
        public List<StatementNode> Then { get; set; }
    }

    internal class ElseNode
    {
        public List<StatementNode> Then { get; set; }
    }
}
