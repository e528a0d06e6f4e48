/*
 * Runs a machine workflow asynchronously with cancellation; the RunResult it returns may be null.
 */
namespace ElbeRix.Flow.Engine.Runtime;

public interface IMachineWorkflowExecution
{
	ValueTask<MachineWorkflowExecution.RunResult?> RunAsync(CancellationToken cancellationToken);
}
