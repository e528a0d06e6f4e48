/*
 * Wraps its body expression, unevaluated, in an expression value, so the body runs only when a
 * consumer of that value evaluates it. Node searches still visit the body, and the node never
 * reports itself as translatable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class LambdaExpressionNode : OperandNode
	{
		public ExpressionNode ExpressionNode { get; set; }

		public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return new(new ExpressionValue {Expression = ExpressionNode});
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return this.ExpressionNode.FindAllNodes(context);
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}

		public override string Description => "lambda expression";
	}
}
