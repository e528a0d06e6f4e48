/*
 * Represents a script value with no defined content that absorbs every operation. Each operator,
 * comparison, member access and call returns a new UndefinedValue. One undefined operand therefore
 * makes the whole expression undefined instead of throwing. It is never truthy, and iterating it
 * yields nothing.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    internal class UndefinedValue : IValue
    {
        public UndefinedValue()
        {
        }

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
        /// Comparing undefined with anything, even another undefined, gives undefined rather than
        /// true. Because IsTruthy is false, such a test acts as false wherever truthiness is
        /// checked.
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

        /// <summary>
        /// Reading any member name yields undefined, so chained accesses such as a.b.c stay
        /// undefined.
        /// </summary>
        public IValue Dot(string symbol)
        {
            return new UndefinedValue();
        }

        public IValue In(IValue other)
        {
            return new UndefinedValue();
        }

        /// <summary>
        /// Alias is the only state. Results of operations are fresh instances, so they do not carry
        /// it over.
        /// </summary>
        public string Alias { get; set; }

        public bool IsTruthy => false;

        public bool CanBeIterated => false;

        public IEnumerable<IValue> Iterate()
        {
            yield break;
        }

        /// <summary>
        /// Calling an undefined value ignores its arguments, library, scope and adapter.
        /// </summary>
        public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }
    }
}
