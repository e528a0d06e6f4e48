/*
 * Statement that carries an error expression. It yields no return expressions, and node searches
 * cover only that expression, which must be set before searching.
 */
using ElbeRix.Flow.Engine.Scripting.Analysis;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ErrorStatementNode : StatementNode
	{
		public ExpressionNode ErrorExpression { get; set; }

		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get { yield break; }
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return ErrorExpression.FindAllNodes(context);
		}
	}
}
