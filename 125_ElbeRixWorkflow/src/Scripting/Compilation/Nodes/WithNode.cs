/*
 * Holds a source expression, a list of field assignments and a where expression. Each assignment
 * names a field and gives the expression for its value.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class WithNode : OperandNode
    {
        public WithNode()
        {
            // The list starts empty so that assignments can be added without a null check.
            Assignments = new List<Assignment>();
        }

        public ExpressionNode SourceExpressionNode { get; set; }
        public List<Assignment> Assignments { get; set; }
        public ExpressionNode WhereExpressionNode { get; set; }

        public class Assignment
        {
            public string FieldName { get; set; }
            public ExpressionNode Expression { get; set; }
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // One child context, built from the source node, is shared by every assignment and by
            // the where expression. The source itself is analysed in the outer context, and its
            // nodes come first in the result.
            var childContext = context.ChildContext(SourceExpressionNode);
            return SourceExpressionNode.FindAllNodes(context)
                .Concat(Assignments.SelectMany(a => a.Expression.FindAllNodes(childContext)))
                .Concat(WhereExpressionNode.FindAllNodes(childContext));
        }
    }
}
