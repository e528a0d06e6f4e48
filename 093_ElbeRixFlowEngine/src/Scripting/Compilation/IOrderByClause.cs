/*
 * Describes one sort key: an evaluator for the key and whether sorting is descending.
 */
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public interface IOrderByClause
    {
        ICanBeEvaluated Evaluator { get; }
        bool Descending { get; }
    }
}
