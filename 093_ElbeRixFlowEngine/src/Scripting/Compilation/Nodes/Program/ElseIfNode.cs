/*
 * One else-if branch of a conditional block: a condition expression and a statement list. Return
 * expressions come from the branch statements. Node searches visit the condition first, then each
 * statement in order, all in the same context. Then must be assigned before use.
 */
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ElseIfNode
	{
		public ElseIfNode()
		{
		}

		public ExpressionNode Expression
		{
			get;
			set;
		}

		public List<StatementNode> Then
		{
			get;
			set;
		}

		public IEnumerable<ExpressionNode> AllReturnExpressions { get { return Then.SelectMany(n => n.AllReturnExpressions); } }

		public IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return Expression.FindAllNodes(context).Concat(Then.SelectMany(n => n.FindAllNodes(context)));
		}
	}
}
