/*
 * Describes a record update: the expression giving new values, the names of the fields it updates,
 * and a where filter that may be null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public interface IRecordReassignment
    {
        ICanBeEvaluated DeltaExpression { get; }
        IEnumerable<string> UpdatedFields { get; }
        ICanBeEvaluated WhereExpressionOrNull { get; }
    }
}
