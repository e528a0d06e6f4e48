/*
 * Base for filtering operands. Evaluation awaits the source value, then calls its Filter with the
 * filter expression, the alias, the scope and the exclude flag. CanTranslate returns false, so
 * these nodes are only evaluated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public abstract class WhereNodeBase : OperandNode
	{
		/// <summary>
		/// Subclasses set this flag, and it is passed to Filter on each evaluation. It defaults to
		/// false.
		/// </summary>
		protected bool exclude;

		public OperandNode SourceExpressionNode { get; set; }
		public ExpressionNode FilterExpressionNode { get; set; }
		public string Alias { get; set; }

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return await (await SourceExpressionNode.Evaluate(scope, adapter)).Filter(FilterExpressionNode, Alias, scope, exclude);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// The source is searched in the outer context. The filter is searched in a child
			// context built from the source expression, with source nodes coming first.
			return SourceExpressionNode.FindAllNodes(context).Concat(FilterExpressionNode.FindAllNodes(context.ChildContext(SourceExpressionNode)));
		}

		public bool Exclude => exclude;

		public override string Description => "where clause";

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}
	}
}
