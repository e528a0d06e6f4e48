/*
 * Statement that declares a named variable initialized from an expression. Like assignment, it
 * yields no return expressions, and node searches cover only the initializer.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class DeclarationStatementNode : StatementNode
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
