/*
 * One sort key of an order-by clause: the evaluator producing the key and whether the sort runs
 * descending.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
	public interface IOrderByClause
	{
		ICanBeEvaluated Evaluator { get; }
		bool Descending { get; }
	}
}
