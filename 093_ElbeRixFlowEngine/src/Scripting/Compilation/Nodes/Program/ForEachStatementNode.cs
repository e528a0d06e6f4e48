/*
 * Loop statement that binds an iterator name over a set expression and runs a body. Its return
 * expressions are gathered from the body statements in order.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ForEachStatementNode : StatementNode
	{
		public string IteratorName { get; set; }
		public ExpressionNode SetExpression { get; set; }
		public List<StatementNode> Body { get; set; }

		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get { return Body.SelectMany(n => n.AllReturnExpressions); }
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// The set expression is searched in the outer context. Body statements are searched in
			// a child context derived from the set expression, so nodes inside the loop are
			// reported with that context.
			var childContext = context.ChildContext(SetExpression);
			return SetExpression.FindAllNodes(context).Concat(Body.SelectMany(n => n.FindAllNodes(childContext)));
		}
	}
}
