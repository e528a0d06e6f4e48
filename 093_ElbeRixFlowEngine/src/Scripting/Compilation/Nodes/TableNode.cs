/*
 * Operand for an empty table declaration with a list of field names. Evaluation hands those names
 * to the adapter's ConvertEmptyTable synchronously and wraps the result in a completed ValueTask.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Translation;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	class TableNode : OperandNode, ICanBeEvaluated
	{
		public List<string> FieldNames { get; set; } = new List<string>();

		public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return new ValueTask<IValue>(EvaluateDirectly(scope, adapter));
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			// Translation is never possible, so this node is only evaluated.
			return Task.FromResult(false);
		}

		private IValue EvaluateDirectly(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return adapter.ConvertEmptyTable(FieldNames);
		}

		/// <summary>
		/// Field names are plain strings, not expressions, so node searches find nothing here.
		/// </summary>
		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			yield break;
		}

		public override string Description => "table declaration";
	}
}
