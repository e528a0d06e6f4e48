/*
 * Wraps an expression node and an alias as a script value that takes part in no operation. Every
 * arithmetic, comparison, logical, member-access and call method returns a fresh UndefinedValue.
 * The value is never truthy, and iterating it yields no items. A caller that applies an operator
 * to it gets the undefined marker back rather than an exception.
 */
using ElbeRix.Workflow;
using ElbeRix.Workflow.Scripting.Compilation;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    internal class ExpressionValue : IValue
    {
        /// <summary>
        /// Stored for callers to read back; no member of this class reads it, so every operation
        /// ignores the wrapped expression and alias alike.
        /// </summary>
        public ExpressionNode Expression { get; set; }
        public string Alias { get; set; }
        public IValue Plus(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Concat(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Minus(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Times(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Mod(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Through(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue UnaryMinus()
        {
            return new UndefinedValue();
        }
        public IValue GreaterThan(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue LessThan(IValue other)
        {
            return new UndefinedValue();
        }
        /// <summary>
        /// Because the parameter is IValue, this overloads object.Equals rather than overriding it;
        /// a call through an object reference still reaches the inherited Equals.
        /// </summary>
        public IValue Equals(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue GreaterThanOrEquals(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue LessThanOrEquals(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue NotEquals(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue And(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Or(IValue other)
        {
            return new UndefinedValue();
        }
        public IValue Not()
        {
            return new UndefinedValue();
        }
        public IValue Dot(string symbol)
        {
            return new UndefinedValue();
        }
        /// <summary>
        /// Always false, so a caller that tests IsTruthy treats this value as false.
        /// </summary>
        public bool IsTruthy
        {
            get { return false; }
        }
        public IValue In(IValue other)
        {
            return new UndefinedValue();
        }
        public bool CanBeIterated
        {
            get { return false; }
        }
        /// <summary>
        /// yield break makes an iterator that produces nothing, so a foreach over it runs zero
        /// times instead of failing.
        /// </summary>
        public IEnumerable<IValue> Iterate()
        {
            yield break;
        }
        public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }
    }
}
