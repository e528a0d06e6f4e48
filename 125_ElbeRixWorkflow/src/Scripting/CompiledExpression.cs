/*
 * Public wrapper around a compiled expression tree. Evaluate runs the root node against the
 * caller's scope, function library and literal adapter. FindAllNodes starts the tree walk from a
 * context built from the root node and null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
	public class CompiledExpression
	{
		internal CompiledExpression(Compilation.ExpressionNode expressionNode)
		{
			if (expressionNode == null) throw new ArgumentNullException("expressionNode");

			this.ExpressionNode = expressionNode;
		}

		internal Compilation.ExpressionNode ExpressionNode { get; private set; }

		public IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
		{
			return this.ExpressionNode.Evaluate(scope, library, adapter);
		}

		public IEnumerable<Analysis.ContextualizedNode> FindAllNodes()
		{
			return this.ExpressionNode.FindAllNodes(new Analysis.ExpressionContext(this.ExpressionNode, null));
		}
	}
}
