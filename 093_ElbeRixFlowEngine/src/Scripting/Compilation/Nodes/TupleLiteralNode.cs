/*
 * Tuple literal built from member expressions. CanTranslate returns false, so the tuple is
 * evaluated, never translated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	class TupleLiteralNode : OperandNode
	{
		public TupleLiteralNode()
		{
			Members = new List<ExpressionNode>();
		}

		public List<ExpressionNode> Members { get; private set; }

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			// Members are evaluated one after another in list order, each awaited before the next.
			// The resulting list of values goes to the adapter's ConvertTuple.
			return adapter.ConvertTuple(await Members.ToAsyncEnumerable().SelectAwait(m => m.Evaluate(scope, adapter)).ToListAsync());
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// Searches concatenate the nodes of each member in order, using the same context for
			// all.
			return Members.SelectMany(m => m.FindAllNodes(context));
		}

		public override string Description => "tuple literal";

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}
	}
}
