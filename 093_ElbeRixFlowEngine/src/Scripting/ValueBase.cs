/*
 * Base for script values in which every operation, by default, throws the exception that the
 * subclass builds in GetNonSupportedOperationException. Subclasses override only the operations
 * they support. The flags CanBeIterated and CanCreateScope default to false, so callers can test
 * them before calling Iterate or CreateScope. The members returning ValueTask are not async
 * methods, so their default exception is thrown as soon as they are invoked, not when the task is
 * awaited.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class ValueBase : IValue
    {
        /// <summary>
        /// Receives the operation's member name via nameof, for example "Plus" from Plus. The
        /// subclass chooses the exception type and message.
        /// </summary>
        protected abstract Exception GetNonSupportedOperationException(string name);

        /// <summary>
        /// Reading this property throws unless overridden. Its result is a script value, not a
        /// bool, so it can take part in further expressions.
        /// </summary>
        public virtual IValue IsNil => throw GetNonSupportedOperationException(nameof(IsNil));

        public virtual bool IsTruthy => throw GetNonSupportedOperationException(nameof(IsTruthy));

        /// <summary>
        /// Initialised once per instance; an override can report true for values that support
        /// Iterate.
        /// </summary>
        public virtual bool CanBeIterated { get; } = false;

        /// <summary>
        /// A plain stored value with no initial assignment, so it is null until set.
        /// </summary>
        public virtual string Alias { get; set; }

        public virtual IValue And(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(And));
        }

        public virtual ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException(nameof(Call));
        }

        public virtual ValueTask<IValue> Concat(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Concat));
        }

        public virtual bool CanCreateScope => false;

        public virtual IExpressionScope CreateScope(IExpressionScope parent)
        {
            throw GetNonSupportedOperationException(nameof(CreateScope));
        }

        public virtual ValueTask<IValue> Dot(string symbol)
        {
            throw GetNonSupportedOperationException(nameof(Dot));
        }

        /// <summary>
        /// An overload taking IValue that returns a script value; object.Equals(object) is
        /// unaffected.
        /// </summary>
        public virtual IValue Equals(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Equals));
        }

        /// <summary>
        /// The exclude flag selects whether items matching the evaluator are kept or dropped. The
        /// alias, when given, names the current item for the evaluator.
        /// </summary>
        public virtual ValueTask<IValue> Filter(ICanBeEvaluated evaluator, string? aliasOrNull, IExpressionScope scope, bool exclude)
        {
            throw GetNonSupportedOperationException(nameof(Filter));
        }

        /// <summary>
        /// Comparison operators return script values, not bools, so results can be combined with
        /// And, Or and Not.
        /// </summary>
        public virtual IValue GreaterThan(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(GreaterThan));
        }

        public virtual IValue GreaterThanOrEquals(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(GreaterThanOrEquals));
        }

        public virtual ValueTask<IValue> In(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(In));
        }

        public virtual ValueTask<IEnumerable<IValue>> Iterate()
        {
            throw GetNonSupportedOperationException(nameof(Iterate));
        }

        public virtual IValue LessThan(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(LessThan));
        }

        public virtual IValue LessThanOrEquals(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(LessThanOrEquals));
        }

        public virtual IValue Like(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Like));
        }

        public virtual ValueTask<IValue> Map(ICanBeEvaluated evaluator, IExpressionScope scope)
        {
            throw GetNonSupportedOperationException(nameof(Map));
        }

        public virtual ValueTask<IValue> Select(IReadOnlyList<Selection> selections, bool distinct, bool wildcard, IExpressionScope scope, ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException(nameof(Select));
        }

        public virtual IValue Minus(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Minus));
        }

        public virtual IValue Mod(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Mod));
        }

        public virtual IValue Not()
        {
            throw GetNonSupportedOperationException(nameof(Not));
        }

        public virtual IValue NotEquals(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(NotEquals));
        }

        public virtual IValue Or(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Or));
        }

        public virtual ValueTask<IValue> OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException(nameof(OrderBy));
        }

        /// <summary>
        /// Not virtual, so calls through ValueBase always throw. A subclass can supply GroupBy only
        /// by re-implementing the IValue member.
        /// </summary>
        public ValueTask<IValue> GroupBy(IEnumerable<GroupByKey> clauses, IExpressionScope scope,
            ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException(nameof(GroupBy));
        }

        /// <summary>
        /// Like GroupBy, this is not virtual, so it throws for every ValueBase unless a subclass
        /// re-implements the interface member.
        /// </summary>
        public ValueTask<IValue> Join(string alias, IValue other, string otherAlias, IEnumerable<JoinOnClause> clauses, IExpressionScope scope,
            ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException(nameof(Join));
        }

        public virtual ValueTask<IValue> Plus(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Plus));
        }

        public virtual IValue Through(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Through));
        }

        public virtual IValue Times(IValue other)
        {
            throw GetNonSupportedOperationException(nameof(Times));
        }

        public virtual IValue UnaryMinus()
        {
            throw GetNonSupportedOperationException(nameof(UnaryMinus));
        }

        public virtual IValue UnaryTimes()
        {
            throw GetNonSupportedOperationException(nameof(UnaryTimes));
        }

        public virtual ValueTask<IValue> Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope,
            ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException(nameof(Update));
        }
    }
}
