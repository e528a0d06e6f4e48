/*
 * Describes a record update: the delta to evaluate, the names of the fields it changes, and a
 * filter named as optional.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public interface IRecordReassignment
    {
        ICanBeEvaluated DeltaExpression { get; }
        IEnumerable<string> UpdatedFields { get; }
        ICanBeEvaluated WhereExpressionOrNull { get; }
    }
}
