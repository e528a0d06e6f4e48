/*
 * A value that absorbs every operation: arithmetic, comparison, logic, member access, calls and
 * query operators each return a fresh undefined value, so an expression that touches an undefined
 * part stays undefined rather than failing. It is falsy and cannot be iterated, and its only
 * throwing member is CreateScope.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class UndefinedValue : IValue
    {
        /// <summary>
        /// Alias is the one piece of state, and no operation copies it to the values it returns.
        /// </summary>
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

        public IValue UnaryTimes()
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
        /// This Equals takes an IValue, so it overloads rather than overrides object.Equals;
        /// comparisons against an undefined value never yield true or false.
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

        public IValue Like(IValue other)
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

        public IValue In(IValue other)
        {
            return new UndefinedValue();
        }

        /// <summary>
        /// Reports false, so code that branches on IsTruthy treats an undefined value like a false
        /// one.
        /// </summary>
        public bool IsTruthy
        {
            get { return false; }
        }

        /// <summary>
        /// IsNil does not answer true or false either: the nil test itself comes back undefined.
        /// </summary>
        public IValue IsNil
        {
            get { return new UndefinedValue(); }
        }



        public bool CanBeIterated
        {
            get { return false; }
        }

        /// <summary>
        /// An iterator with an immediate yield break, so enumerating gives an empty sequence even
        /// though CanBeIterated is false.
        /// </summary>
        public IEnumerable<IValue> Iterate()
        {
            yield break;
        }

        /// <summary>
        /// Calling an undefined value as a function ignores its arguments, scope and adapter.
        /// </summary>
        public IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }

        public IValue Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
        {
            return new UndefinedValue();
        }

        public IValue OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }

        public IValue Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }

        public IValue Map(ICanBeEvaluated evaluator, IExpressionScope scope)
        {
            return new UndefinedValue();
        }

        /// <summary>
        /// CanCreateScope is false, and callers that ignore it get a SyntaxException from
        /// CreateScope.
        /// </summary>
        public bool CanCreateScope
        {
            get { return false; }
        }

        public IExpressionScope CreateScope(IExpressionScope parent)
        {
            throw new SyntaxException("Cannot create a scope for an undefined value.");
        }
    }
}
