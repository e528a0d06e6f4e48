/*
 * Abstract base for program statements. Each subclass reports its return expressions and its
 * contextualized child nodes.
 */
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
	public abstract class StatementNode
	{
		public abstract IEnumerable<ExpressionNode> AllReturnExpressions { get; }

		public abstract IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context);

		/// <summary>
		/// Searches from the empty context and keeps the distinct names of the symbol nodes found.
		/// For example, a statement reading x twice and y once gives x, y.
		/// </summary>
		public IEnumerable<string> AllSymbols
		{
			get { return FindAllNodes(ExpressionContext.Empty).Select(c => c.Node).OfType<SymbolNode>().Select(n => n.SymbolName).Distinct(); }
		}
	}
}
