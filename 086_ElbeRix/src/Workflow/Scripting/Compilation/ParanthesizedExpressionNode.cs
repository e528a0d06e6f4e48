/*
 * Passes evaluation and analysis straight to the wrapped expression. The grouping from the
 * parentheses is already carried by the tree shape, so this node adds no value handling of its
 * own.
 */
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class ParanthesizedExpressionNode : OperandNode
    {
        public ExpressionNode ExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return ExpressionNode.Evaluate(scope, library, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ExpressionNode.FindAllNodes(context);
        }
    }
}
