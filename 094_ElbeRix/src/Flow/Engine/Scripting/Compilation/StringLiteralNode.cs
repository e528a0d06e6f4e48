/*
 * Represents a string literal. Evaluation hands the text to the adapter's ConvertString, and
 * translation passes it to the translator's String method.
 */
using System;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class StringLiteralNode : OperandNode
    {
        private readonly string value;

        public StringLiteralNode(string literal)
        {
            // Rejecting null here lets Evaluate and Translate pass the value on without further
            // checks.
            if (literal == null) throw new ArgumentNullException("literal");

            this.value = literal;
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return translator.String(this.value);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return true;
        }

		public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return adapter.ConvertString(this.value);
        }

        public override string Description { get { return "string literal"; } }
    }
}
