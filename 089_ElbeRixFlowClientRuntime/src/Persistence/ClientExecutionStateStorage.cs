/*
 * Stores execution state in a persistent storage sector. State lives under "States", and each
 * subtask gets its own storage under "Subtasks", named by the clipped short form of its execution
 * identity.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Storage;
using System;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	public class ClientExecutionStateStorage : IExecutionStateStorage
	{
		readonly IPersistentStorage executionRoot;

		public ClientExecutionStateStorage(IPersistentStorage executionRoot)
		{
			this.executionRoot = executionRoot;
		}

		public string StateEntryKey
		{
			get { return "Execution"; }
		}

		public IPersistentStorage StateStorage
		{
			// A subsector is requested on each access rather than cached in a field.
			get { return executionRoot.Subsector("States"); }
		}

		public IExecutionStateStorage CreateSubtaskStorage(Guid executionIdentity)
		{
			return new ClientExecutionStateStorage(executionRoot.Subsector("Subtasks").Subsector(executionIdentity.ToClippedShortGuid()));
		}

		/// <summary>
		/// Draws random Guids until the clipped short form matches no existing subtask subsector.
		/// The check uses the clipped form because that form, not the full Guid, names the
		/// subsector in CreateSubtaskStorage.
		/// </summary>
		public Guid GetUniqueSubTaskExecutionIdentity()
		{
			var ids = executionRoot.Subsector("Subtasks").SubsectorsIds.ToArray();
			var next = Guid.NewGuid();
			while (ids.Contains(next.ToClippedShortGuid()))
			{
				next = Guid.NewGuid();
			}
			return next;
		}
	}
}
