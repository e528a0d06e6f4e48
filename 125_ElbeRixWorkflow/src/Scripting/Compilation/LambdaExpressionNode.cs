/*
 * Expression node that defers evaluation: it returns an ExpressionValue wrapping the unevaluated
 * inner node instead of computing it. Analysis still visits the inner expression's nodes.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	internal class LambdaExpressionNode : OperandNode
	{
		public ExpressionNode ExpressionNode { get; set; }

		public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
		{
			return new ExpressionValue() { Expression = this.ExpressionNode };
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return this.ExpressionNode.FindAllNodes(context);
		}
	}
}
