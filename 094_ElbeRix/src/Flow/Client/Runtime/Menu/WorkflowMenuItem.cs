/*
 * Base for workflow menu entries; Create builds a ConfiguredInbox for inbox items and a
 * StartableWorkflow for every other item, both bound to the session.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	public abstract class WorkflowMenuItem
	{
		public abstract bool IsVisible { get; }
		public abstract IEnumerable<string> AllIconStrings { get; }

		internal static WorkflowMenuItem Create(SharedMenuItem item, RuntimeSession session)
		{
			if (item.IsInbox())
				return new ConfiguredInbox(item.InboxOrNull, session);
			else
				return new StartableWorkflow(item.WorkflowHeaderOrNull, session);
		}
	}
}
