/*
 * Immutable bundle of a user workflow execution with its optional process identity, title and
 * icon. Subclasses also record where the execution came from.
 */
using ElbeRix.Flow.Engine.Runtime;
using System;

namespace ElbeRix.Flow.Client.Runtime.Prepared
{
	internal class PreparedExecution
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
}
