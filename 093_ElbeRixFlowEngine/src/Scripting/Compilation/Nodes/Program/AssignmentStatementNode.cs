/*
 * Statement that assigns an expression to a named variable. It contributes no return expressions,
 * and node searches walk only the assigned expression, never the variable name.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class AssignmentStatementNode : StatementNode
	{
		public string VariableName { get; set; }

		public ExpressionNode Expression { get; set; }

		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get { yield break; }
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return Expression.FindAllNodes(context);
		}
	}
}
