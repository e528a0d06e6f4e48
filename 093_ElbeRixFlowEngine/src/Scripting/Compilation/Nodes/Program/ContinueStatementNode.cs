/*
 * Continue statement with no operands. It yields no return expressions and no nodes, so analysis
 * passes over statement lists skip it.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	class ContinueStatementNode : StatementNode
	{
		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get { yield break; }
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			yield break;
		}
	}
}
