/*
 * Stores the literal text as given and converts it through the literal adapter on each evaluation.
 * Null is rejected at construction, while an empty string is accepted.
 */
using System;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class StringLiteralNode : OperandNode
    {
        private string value;

        public StringLiteralNode(string literal)
        {
            if (literal == null)
            {
                throw new ArgumentNullException("literal");
            }

            value = literal;
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return adapter.ConvertString(value);
        }
    }
}
