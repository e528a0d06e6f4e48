/*
 * Statement that stores a parser exception in ParserError. It yields neither return expressions
 * nor nodes, so analysis passes over a program skip it.
 */
using System.Collections.Generic;
using System;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ParserErrorNode : StatementNode
	{
		public Exception ParserError
		{
			get;
			set;
		}


		public override IEnumerable<ExpressionNode> AllReturnExpressions { get { yield break; } }

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			yield break;
		}
	}
}
