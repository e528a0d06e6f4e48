/*
 * Lays out workflow execution state inside one persistent storage root. States go in a States
 * subsector under the Execution entry key. Each subtask gets its own nested storage under
 * Subtasks, named by the clipped short form of its Guid, so subtasks can nest recursively.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	internal class ClientExecutionStateStorage : IExecutionStateStorage
	{
		readonly IPersistentStorage executionRoot;

		public ClientExecutionStateStorage(IPersistentStorage executionRoot)
		{
			this.executionRoot = executionRoot;
		}

		public string StateEntryKey => "Execution";

		public IPersistentStorage StateStorage => executionRoot.Subsector("States");

		public IExecutionStateStorage CreateSubtaskStorage(Guid executionIdentity)
		{
			return new ClientExecutionStateStorage(executionRoot.Subsector("Subtasks").Subsector(executionIdentity.ToClippedShortGuid()));
		}

		public Guid GetUniqueSubTaskExecutionIdentity()
		{
			var ids = executionRoot.Subsector("Subtasks").SubsectorsIds.ToArray();
			var id = Guid.NewGuid();
			// Redraws until the clipped name is unused, since that string, not the full Guid,
			// names the subsector.
			while (ids.Contains(id.ToClippedShortGuid()))
			{
				id = Guid.NewGuid();
			}
			return id;
		}
	}
}
