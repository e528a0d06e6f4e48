/*
 * Two kinds of function argument: ValueParameter carries an already computed IValue and
 * ExpressionParameter a CompiledExpression, sharing only the empty FunctionParameter base.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class FunctionParameter
    {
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
