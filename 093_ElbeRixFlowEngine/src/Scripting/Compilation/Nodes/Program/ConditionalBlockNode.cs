/*
 * An if, else-if and else chain held as one statement. Node searches and return-expression
 * collection visit the If branch first, then each ElseIf in list order, then the Else branch if
 * there is one.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public class ConditionalBlockNode : StatementNode
	{
		public ConditionalBlockNode()
		{
			ElseIf = new List<ElseIfNode>();
		}

		public IfNode If
		{
			get;
			set;
		}

		public List<ElseIfNode> ElseIf
		{
			get;
			set;
		}

		public ElseNode Else
		{
			get;
			set;
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// If must be set before searching. The three parts are concatenated in the same order
			// as in AllReturnExpressions, so both views list branches alike.
			return If.FindAllNodes(context)
			.Concat(ElseIf.SelectMany(n => n.FindAllNodes(context)))
			.Concat(Else.Return(n => n.FindAllNodes(context), Enumerable.Empty<ContextualizedNode>()));
		}

		public override IEnumerable<ExpressionNode> AllReturnExpressions
		{
			get
			{
				foreach (var n in If.AllReturnExpressions) yield return n;
				foreach (var n in ElseIf.SelectMany(e => e.AllReturnExpressions)) yield return n;
				// The constructor starts ElseIf as an empty list, but Else has no default and may
				// be absent, hence this null check.
				if (Else != null)
				{
					foreach (var n in Else.AllReturnExpressions) yield return n;
				}
			}
		}
	}
}
