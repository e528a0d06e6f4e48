/*
 * Holds a decimal number parsed once at construction. Evaluation hands it to the literal adapter
 * and translation hands it to the translator, and translation is reported as always possible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class NumericLiteralNode : OperandNode, ICanBeEvaluated
	{
		private readonly decimal value;

		public NumericLiteralNode(string value)
		{
			if (string.IsNullOrEmpty(value))
				throw new ArgumentNullException(value);

			// Parsing uses the invariant culture and allows only a decimal point and a leading
			// sign. "-3" and "1.5" parse, while "1,000", "1e3" or text with surrounding spaces
			// raise a SyntaxException.
			if (!decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out this.value))
				throw new SyntaxException("Decimal value has incorrect format");
		}

		public decimal Value => value;

		public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return new(adapter.ConvertNumber(value));
		}

		public override ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return new(translator.Number(value));
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(true);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			yield break;
		}

		public override string Description => "numeric literal";
	}
}
