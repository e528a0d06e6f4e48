/*
 * Core value of the scripting engine. Every operator, query clause and member access is a method
 * on the left operand, takes the right operand as an IValue, and returns an IValue. Operations on
 * tables, members and calls return ValueTask, while most arithmetic, comparison and logic are
 * synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IValue
    {
        /// <summary>
        /// Plus and Concat are asynchronous, unlike the other binary operators, so callers must
        /// await them.
        /// </summary>
        ValueTask<IValue> Plus(IValue other);
        IValue Minus(IValue other);
        IValue Times(IValue other);
        IValue Through(IValue other);
        IValue Mod(IValue other);
        ValueTask<IValue> Concat(IValue other);
        IValue UnaryMinus();
        IValue UnaryTimes();
        /// <summary>
        /// Comparisons and logic return an IValue rather than a bool; IsTruthy gives the bool view
        /// of a value.
        /// </summary>
        IValue GreaterThan(IValue other);
        IValue GreaterThanOrEquals(IValue other);
        IValue LessThan(IValue other);
        IValue LessThanOrEquals(IValue other);
        /// <summary>
        /// This Equals overload takes and returns IValue, so it does not replace object.Equals.
        /// </summary>
        IValue Equals(IValue other);
        IValue NotEquals(IValue other);
        IValue Like(IValue other);
        IValue And(IValue other);
        IValue Or(IValue other);
        IValue Not();
        /// <summary>
        /// Query clauses take the scope for evaluating their expressions. OrderBy, GroupBy, Join,
        /// Update and Select also take an adapter, while Filter and Map do not.
        /// </summary>
        ValueTask<IValue> OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter);
        ValueTask<IValue> GroupBy(IEnumerable<GroupByKey> clauses, IExpressionScope scope, ILiteralAdapter adapter);
        ValueTask<IValue> Join(string alias, IValue other, string otherAlias, IEnumerable<JoinOnClause> clauses, IExpressionScope scope, ILiteralAdapter adapter);
        ValueTask<IValue> Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter);
        ValueTask<IValue> Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude);
        ValueTask<IValue> Map(ICanBeEvaluated evaluator, IExpressionScope scope);
        ValueTask<IValue> Select(IReadOnlyList<Selection> selections, bool distinct, bool wildcard, IExpressionScope scope, ILiteralAdapter adapter);
        ValueTask<IValue> In(IValue other);
        ValueTask<IValue> Dot(string symbol);
        /// <summary>
        /// IsNil is itself an IValue, not a bool, so it can take part in further expressions.
        /// </summary>
        IValue IsNil { get; }
        ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter);
        bool IsTruthy { get; }
        bool CanBeIterated { get; }
        ValueTask<IEnumerable<IValue>> Iterate();
        /// <summary>
        /// Alias is the only settable member of this interface.
        /// </summary>
        string Alias { get; set; }
        bool CanCreateScope { get; }
        IExpressionScope CreateScope(IExpressionScope parent);
    }
}
