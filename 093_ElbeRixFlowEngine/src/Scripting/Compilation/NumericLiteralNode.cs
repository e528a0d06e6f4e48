/*
 * Parses a decimal literal once at construction. The stored value goes to the adapter on
 * evaluation or to the translator on translation, and the node is always translatable.
 */
using System;
using System.Globalization;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    /// <summary>
    /// Denotes a literal decimal number
    /// </summary>
    internal class NumericLiteralNode : OperandNode
    {
        private readonly decimal value;

        public NumericLiteralNode(string value)
        {
            // Null or empty text is rejected as an argument error before any parsing is attempted.
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");

            // Invariant culture makes '.' the only decimal separator, and only a decimal point and
            // a leading sign are allowed. For example, "-3.5" parses, while "1,000", "1e3" and "
            // 2" fail with a SyntaxException.
            if (!decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out this.value))
                throw new SyntaxException("Decimal value has incorrect format");
        }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return adapter.ConvertNumber(value);
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return translator.Number(value);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return true;
        }

        public override string Description
        {
            get { return "numeric literal"; }
        }
    }
}
