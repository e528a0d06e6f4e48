/*
 * A script value that can only be called. Call is the sole abstract member that subclasses supply.
 * Every operator, comparison, member access, truthiness test and iteration throws the private
 * nested exception, so a function used in an expression or as a condition fails at runtime.
 * CanBeIterated returns false, letting callers check before they try Iterate.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    abstract class FunctionValue : IValue
    {
        /// <summary>
        /// Takes arguments that are already evaluated, together with the function library, the
        /// calling scope and the adapter used to build result values.
        /// </summary>
        public abstract IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter);

        public IValue Plus(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Minus(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Times(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Through(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Mod(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Concat(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue UnaryMinus()
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue GreaterThan(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue GreaterThanOrEquals(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue LessThan(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue LessThanOrEquals(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        /// <summary>
        /// Passing an IValue selects this overload and throws; object.Equals(object) is unaffected.
        /// </summary>
        public IValue Equals(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue NotEquals(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue And(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Or(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Not()
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue In(IValue other)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public IValue Dot(string symbol)
        {
            throw new InvalidFunctionOperationExeption();
        }

        public bool IsTruthy
        {
            // Throws rather than returning false, so an if or else-if condition whose value is a
            // function raises an error.
            get { throw new InvalidFunctionOperationExeption(); }
        }

        public bool CanBeIterated
        {
            // Matches Iterate throwing, so code that checks this first never hits the exception.
            get { return false; }
        }

        public IEnumerable<IValue> Iterate()
        {
            throw new InvalidFunctionOperationExeption();
        }

        public string Alias { get; set; }

        /// <summary>
        /// Private, so code outside this class can catch it only as a plain Exception.
        /// </summary>
        class InvalidFunctionOperationExeption : Exception
        {
            public InvalidFunctionOperationExeption()
                : base("Invalid operation on a function value.")
            {
            }
        }
    }
}
