/*
 * Persistent state for one execution. It can create storage for subtasks, keyed by their execution
 * identity, and issue new subtask identities.
 */
using ElbeRix.Framework.Storage;
using System;

namespace ElbeRix.Flow.Engine.Context
{
	public interface IExecutionStateStorage
	{
		string StateEntryKey { get;  }
		IPersistentStorage StateStorage { get; }
		IExecutionStateStorage CreateSubtaskStorage(Guid executionIdentity);
	    Guid GetUniqueSubTaskExecutionIdentity();
	}
}
