using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// A script value. Operators, comparisons and logic all return new values rather than bools;
    /// use IsTruthy where a plain bool is needed.
    /// </summary>
    public interface IValue
    {
        IValue Plus(IValue other);

        IValue Concat(IValue other);

        IValue Minus(IValue other);

        IValue Times(IValue other);

        IValue Mod(IValue other);

        IValue Through(IValue other);

        IValue UnaryMinus();

        IValue GreaterThan(IValue other);

        IValue LessThan(IValue other);

        /// <summary>
        /// Takes an IValue, not object, so it does not override object.Equals.
        /// </summary>
        IValue Equals(IValue other);

        IValue GreaterThanOrEquals(IValue other);

        IValue LessThanOrEquals(IValue other);

        IValue NotEquals(IValue other);

        IValue And(IValue other);

        IValue Or(IValue other);

        IValue Not();

        IValue Dot(string symbol);

        IValue In(IValue other);

        string Alias { get; set; }

        bool IsTruthy { get; }

        bool CanBeIterated { get; }

        /// <summary>
        /// Use only when CanBeIterated is true.
        /// </summary>
        IEnumerable<IValue> Iterate();

        IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter);
    }
}
