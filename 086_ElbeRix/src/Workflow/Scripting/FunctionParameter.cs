/*
 * Two kinds of function argument share an abstract base: one holds a value that has already been
 * evaluated, and the other holds a compiled expression that is kept unevaluated.
 */
namespace ElbeRix.Workflow.Scripting
{
    public abstract class FunctionParameter
    {
        protected FunctionParameter()
        {
        }
    }

    public class ValueParameter : FunctionParameter
    {
        public ValueParameter(IValue value)
        {
            Value = value;
        }

        public IValue Value { get; set; }
    }

    public class ExpressionParameter : FunctionParameter
    {
        public ExpressionParameter(CompiledExpression expression)
        {
            Expression = expression;
        }

        public CompiledExpression Expression { get; set; }
    }
}
