/*
 * Statement that wraps a function call. It yields no return expressions, and node searches are
 * handed to the wrapped call, which must be set before searching.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class CallNode : StatementNode
	{
		public FunctionCallNode FunctionCall { get; set; }
		
		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get { yield break; }
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return FunctionCall.FindAllNodes(context);
		}
	}
}
