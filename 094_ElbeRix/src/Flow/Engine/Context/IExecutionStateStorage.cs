/*
 * Gives an execution a state entry key and persistent storage. It can also derive storage for a
 * subtask execution identity and mint unique subtask identities.
 */
using System;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Context
{
    public interface IExecutionStateStorage
    {
        string StateEntryKey { get; }
        IPersistentStorage StateStorage { get; }
        IExecutionStateStorage CreateSubtaskStorage(Guid executionIdentity);
        Guid GetUniqueSubTaskExecutionIdentity();
    }
}
