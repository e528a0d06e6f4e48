/*
 * Asynchronously returns the set of TreasureIds referenced by a given execution.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Engine.Runtime;

public interface IExecutionTreasureReferenceProvider
{
	Task<IReadOnlySet<TreasureId>> GetReferencedTreasures(ExecutionId executionId);
}
