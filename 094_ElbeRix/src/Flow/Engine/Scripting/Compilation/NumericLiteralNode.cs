/*
 * A numeric literal node that parses its text once into a decimal in the constructor. Evaluation
 * turns that number into a value through the adapter, and translation hands it to the translator's
 * Number method. It always reports that it can be translated.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class NumericLiteralNode : OperandNode
    {
        public NumericLiteralNode(string value)
        {
            // Null or empty text is rejected before parsing is attempted.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException(value);

            // The styles allow only a leading sign and a decimal point, and the invariant culture
            // makes '.' the separator, so "-3.5" fits these styles. Text that fails parsing raises
            // SyntaxException.
            if (!ParseAssistant.AssistantTryParse(value, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out this.value))
                throw new SyntaxException("Decimal value has incorrect format");
        }

        public override Analysis.IValue Evaluate(Analysis.IExpressionScope scope, Analysis.ILiteralAdapter adapter)
        {
            return adapter.ConvertNumber(value);
        }

        public override T Translate<T>(Scripting.Translation.IExpressionTranslator<T> translator, Analysis.IExpressionScope scope)
        {
            return translator.Number(value);
        }

        public override bool CanTranslate<T>(Scripting.Translation.IExpressionTranslator<T> translator, Analysis.IExpressionScope scope)
        {
            return true;
        }

        public override string Description => "numeric literal";

        /// <summary>
        /// Set only in the constructor; both Evaluate and Translate read it.
        /// </summary>
        decimal value;
    }
}
