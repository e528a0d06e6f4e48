/*
 * Execution state storage that holds nothing: its key is empty, its storage is null, subtask
 * storage returns the same object, and each subtask gets a fresh random GUID.
 */
using System;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Storage;

namespace Elberix.Connector.Service.Core.Areas.Workflows;

public class NullExecutionStateStorage : IExecutionStateStorage
{
    /// <summary>
    /// A new object is created on every access.
    /// </summary>
    public static NullExecutionStateStorage Instance => new NullExecutionStateStorage();
    public string StateEntryKey { get; } = string.Empty;

    private NullExecutionStateStorage()
    {
    }

    public IPersistentStorage StateStorage { get; } = null!;

    public IExecutionStateStorage CreateSubtaskStorage(Guid executionIdentity)
    {
        return this;
    }

    public Guid GetUniqueSubTaskExecutionIdentity()
    {
        return Guid.NewGuid();
    }
}
