/*
 * Prepared execution from an execution info. Its process identity comes from the info's shared
 * data, and its icon comes from the info's workflow header.
 */
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Runtime.Prepared
{
	internal class PreparedPickedUpExecution : PreparedExecution
	{
		public PreparedPickedUpExecution(UserWorkflowExecution execution, ExecutionInfo executionInfo, string title)
			: base(execution, executionInfo.Shared.ProcessIdentity, title, executionInfo.WorkflowHeader.IconIdentifier)
		{
			ExecutionInfo = executionInfo;
		}

		public ExecutionInfo ExecutionInfo { get; private set; }
	}
}
