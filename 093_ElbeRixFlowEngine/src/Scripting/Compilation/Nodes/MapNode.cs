/*
 * Evaluates a source expression and asks the resulting value to map itself through a record
 * literal, passing the scope but not the literal adapter. The source and the mapping record are
 * searched in the same context, and the node never reports itself as translatable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class MapNode : OperandNode
	{
		public ExpressionNode SourceExpressionNode { get; set; }
		public RecordLiteralNode MappingExpression { get; set; }

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return await (await SourceExpressionNode.Evaluate(scope, adapter)).Map(MappingExpression, scope);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return SourceExpressionNode.FindAllNodes(context).Concat(MappingExpression.FindAllNodes(context));
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}

		public override string Description => "map-as expression";
	}
}
