/*
 * Parses a numeric literal into a decimal once, at construction, and converts it through the
 * literal adapter on each evaluation.
 */
using System;
using System.Globalization;
using ElbeRix.Workflow.Scripting.Analysis;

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

            // Parsing uses the invariant culture and allows only a leading sign and a decimal
            // point. "-1.5" parses, while "1,000", "1e3", surrounding spaces or values beyond
            // decimal range fail and raise SyntaxException.
            if (!decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out this.value))
            {
                throw new SyntaxException("Decimal value has incorrect format");
            }
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return adapter.ConvertNumber(value);
        }
    }
}
