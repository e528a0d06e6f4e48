/*
 * Return statement, the leaf that the aggregating statements collect return expressions from. It
 * yields exactly its ReturnValue, and node searches walk that same expression.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ReturnStatementNode : StatementNode
	{
		public ExpressionNode ReturnValue { get; set; }

		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get
			{
				yield return ReturnValue;
			}
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return ReturnValue.FindAllNodes(context);
		}
	}
}
