/*
 * Implements IValue as an absorbing undefined value. Each arithmetic, comparison, logical, member,
 * call and query operation returns a fresh UndefinedValue, so one undefined operand makes the
 * whole expression undefined. The value is never truthy, cannot be iterated, and gives an empty
 * sequence if Iterate is called anyway. Creating a scope from it is the one operation that throws,
 * and CanCreateScope lets callers check that beforehand.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class UndefinedValue : IValue
    {
        /// <summary>
        /// Settable but not carried into results: each operation returns a new instance whose Alias
        /// is unset.
        /// </summary>
        public string Alias { get; set; }

        public ValueTask<IValue> Plus(IValue other)
        {
            // The asynchronous members wrap their result in a ValueTask built from a value, so
            // they complete synchronously.
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> Concat(IValue other)
        {
            return new ValueTask<IValue>(new UndefinedValue());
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
        /// Returns an undefined value instead of a boolean, so comparing undefined with anything,
        /// itself included, is never truthy.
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

        public ValueTask<IValue> Dot(string symbol)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> In(IValue other)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public bool IsTruthy
        {
            // Undefined counts as false wherever truthiness is tested.
            get { return false; }
        }

        public IValue IsNil
        {
            get
            {
                // Even the nil test yields undefined rather than true or false, so it is not
                // truthy either.
                return new UndefinedValue();
            }
        }

        public bool CanBeIterated
        {
            get { return false; }
        }

        public ValueTask<IEnumerable<IValue>> Iterate()
        {
            // Returns an empty sequence rather than throwing, for callers that skip the
            // CanBeIterated check.
            return new ValueTask<IEnumerable<IValue>>(Enumerable.Empty<IValue>());
        }

        public ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> GroupBy(IEnumerable<GroupByKey> clauses, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> Join(string alias, IValue other, string otherAlias, IEnumerable<JoinOnClause> clauses, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> Map(ICanBeEvaluated evaluator, IExpressionScope scope)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        public ValueTask<IValue> Select(IReadOnlyList<Selection> selections, bool distinct, bool wildcard, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(new UndefinedValue());
        }

        /// <summary>
        /// Callers can test this first, since CreateScope is the only member that throws.
        /// </summary>
        public bool CanCreateScope { get { return false; } }

        public IExpressionScope CreateScope(IExpressionScope parent)
        {
            throw new SyntaxException("Cannot create a scope for an undefined value.");
        }
    }
}
