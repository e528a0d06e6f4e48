/*
 * Bundles a user workflow execution with the process identity, title and icon used to present it.
 * One variant is built from picked-up execution info and the other from an execution seed.
 */
using System;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Runtime.Prepared
{
	class PreparedExecution
	{
		public PreparedExecution(UserWorkflowExecution execution, Guid? processIdentity, string title, string icon)
		{
			Execution = execution;
			ProcessIdentity = processIdentity;
			Title = title;
			Icon = icon;
		}

		public UserWorkflowExecution Execution { get; private set; }
		public Guid? ProcessIdentity { get; private set; }
		public string Title { get; private set; }
		public string Icon { get; private set; }
	}

	class PreparedPickedUpExecution : PreparedExecution
	{
		/// <summary>
		/// The process identity and icon come from the execution info, so the info, its Shared part
		/// and its WorkflowHeader must not be null.
		/// </summary>
		public PreparedPickedUpExecution(UserWorkflowExecution execution, ExecutionInfo executionInfo, string title) : base(execution, executionInfo.Shared.ProcessIdentity, title, executionInfo.WorkflowHeader.IconIdentifier)
		{
			ExecutionInfo = executionInfo;
		}

		public ExecutionInfo ExecutionInfo { get; private set; }
	}

	class PreparedSeededExecution : PreparedExecution
	{
		public PreparedSeededExecution(UserWorkflowExecution execution, Guid? processIdentity, ExecutionSeed seed, string title) : base(execution, processIdentity, title, seed.WorkflowHeader.IconIdentifier)
		{
			Seed = seed;
		}

		public ExecutionSeed Seed { get; private set; }
	}
}
