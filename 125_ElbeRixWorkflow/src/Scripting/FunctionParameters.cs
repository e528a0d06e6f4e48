/*
 * Carries a function argument in one of two forms: a ValueParameter holding an already produced
 * IValue, or an ExpressionParameter holding a compiled expression.
 */
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Workflow.Scripting
{
    public abstract class FunctionParameter
    {
    }

    public class ValueParameter : FunctionParameter
    {
        public ValueParameter(IValue value)
        {
            this.Value = value;
        }

        public IValue Value { get; set; }
    }

    public class ExpressionParameter : FunctionParameter
    {
        public ExpressionParameter(CompiledExpression expression)
        {
            this.Expression = expression;
        }

        public CompiledExpression Expression { get; set; }
    }
}
