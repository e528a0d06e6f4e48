/*
 * Operand node for a parenthesised subexpression. Evaluation and analysis both pass straight
 * through to the inner expression, so the parentheses only shape how the parser grouped operators.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	internal class ParanthesizedExpressionNode : OperandNode
	{
		public ExpressionNode ExpressionNode { get; set; }

		public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
		{
			return this.ExpressionNode.Evaluate(scope, library, adapter);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return this.ExpressionNode.FindAllNodes(context);
		}
	}
}
