/*
 * Literal node holding a number parsed once at construction; evaluation hands the stored decimal
 * to the literal adapter, which produces the resulting value.
 */
using System;
using System.Globalization;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	internal class NumericLiteralNode : OperandNode
	{
		private decimal value;

		public NumericLiteralNode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentNullException("value");
			}
			// Uses invariant culture and allows only a decimal point and a leading sign, so "-1.5"
			// parses but "1,000" or "1e3" raise a SyntaxException.
			if (!decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out this.value))
			{
				throw new SyntaxException("Decimal value has incorrect format");
			}
		}

		public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
		{
			return adapter.ConvertNumber(this.value);
		}
	}
}
