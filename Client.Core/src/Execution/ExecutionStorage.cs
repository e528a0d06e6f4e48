/*
 * Declares clearing of queued execution groups and of the current execution session.
 */
namespace Client.Core.Execution;

public interface IQueuedExecutionStorageProvider
{
    ValueTask ClearAllGroups();
}

public interface IExecutionStorageManager
{
    ValueTask DeleteCurrentSession();
}
