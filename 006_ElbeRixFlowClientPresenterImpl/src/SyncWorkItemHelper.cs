/*
 * Sums up the state of the queued executions for the profile view. When logged out it returns
 * NoWork. Otherwise it walks every execution of every group. One Conflicted execution makes the
 * result Conflicted, any other unfinished execution gives Uncompleted, and NoWork means all are
 * Succeeded or Failed.
 */
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Profile;
using Client.Core;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class SyncWorkItemHelper : ISyncWorkItemHelper
{
    private readonly IQueuedExecutionService _queuedExecutionService;
    private readonly IApplicationStateReader _applicationStateReader;

    public SyncWorkItemHelper(
        IQueuedExecutionService queuedExecutionService,
        IApplicationStateReader applicationStateReader)
    {
        _queuedExecutionService = queuedExecutionService;
        _applicationStateReader = applicationStateReader;
    }

    public async System.Threading.Tasks.Task<SyncWorkStatus> GetSyncWorkStatus()
    {
        var isLoggedIn = _applicationStateReader.MatchClientState(
            () => false,
            _ => true);

        if (!isLoggedIn)
        {
            return SyncWorkStatus.NoWork;
        }

        var hasConflictedItems = false;
        var hasUncompletedItems = false;

        // Groups are flattened into one async stream of executions, so the order of groups does
        // not affect the result.
        await foreach (var queuedExecution in _queuedExecutionService
                           .GetAllQueuedExecutionGroups()
                           .SelectMany(x => x.QueuedExecutions.ToAsyncEnumerable()))
        {
            if (queuedExecution.Status == QueuedExecutionStatus.Conflicted)
            {
                hasConflictedItems = true;
                // Conflicted outranks everything, so the scan stops at the first one. For example,
                // Succeeded, then an unfinished item, then Conflicted gives Conflicted.
                break;
            }

            if (queuedExecution.Status != QueuedExecutionStatus.Succeeded
                && queuedExecution.Status != QueuedExecutionStatus.Failed)
            {
                hasUncompletedItems = true;
            }
        }

        if (hasConflictedItems)
        {
            return SyncWorkStatus.Conflicted;
        }

        return hasUncompletedItems
            ? SyncWorkStatus.Uncompleted
            : SyncWorkStatus.NoWork;
    }
}
