/*
 * Wraps its body expression in an ExpressionValue without evaluating it. A consumer such as
 * FunctionNode can then recognize the value and pass the body on unevaluated, while analysis still
 * walks the body.
 */
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class LambdaExpressionNode : OperandNode
    {
        public LambdaExpressionNode()
        {
        }

        public ExpressionNode ExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return new ExpressionValue
            {
                Expression = ExpressionNode,
            };
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ExpressionNode.FindAllNodes(context);
        }
    }
}
