/*
 * Statement wrapping a single expression that is given to the constructor and cannot be replaced
 * afterward. It reports an empty sequence of return expressions, and node searches cover only that
 * expression.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	internal class ExpressionStatementNode : StatementNode
	{
		public ExpressionStatementNode(ExpressionNode expression)
		{
			Expression = expression;
		}

		public ExpressionNode Expression { get; private set; }

		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get { return Enumerable.Empty<ExpressionNode>(); }
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return Expression.FindAllNodes(context);
		}
	}
}
