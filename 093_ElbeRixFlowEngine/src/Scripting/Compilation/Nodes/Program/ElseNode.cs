/*
 * Final else branch of a conditional block, holding only a statement list. Its return expressions
 * and found nodes are gathered in statement order. Then has no default, so it must be assigned
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ElseNode
	{
		public ElseNode()
		{
		}

		public List<StatementNode> Then
		{
			get;
			set;
		}

		public IEnumerable<ExpressionNode> AllReturnExpressions { get { return Then.SelectMany(n => n.AllReturnExpressions); } }

		public IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return Then.SelectMany(n => n.FindAllNodes(context));
		}
	}
}
