/*
 * Prepared execution started from a seed. Its icon comes from the seed's workflow header, and its
 * process identity is passed in separately.
 */
using ElbeRix.Flow.Engine.Runtime;
using System;

namespace ElbeRix.Flow.Client.Runtime.Prepared
{
	internal class PreparedSeededExecution : PreparedExecution
	{
		public PreparedSeededExecution(UserWorkflowExecution execution, Guid? processIdentity, ExecutionSeed seed, string title)
			: base(execution, processIdentity, title, seed.WorkflowHeader.IconIdentifier)
		{
			Seed = seed;
		}

		public ExecutionSeed Seed { get; private set; }
	}
}
