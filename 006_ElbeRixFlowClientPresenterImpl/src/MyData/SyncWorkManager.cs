/*
 * Tells callers which sync statuses are present among all queued executions and signals when any
 * of them changes. The public event subscribes to the queued execution service only while it has
 * at least one listener, tracked with a counter. Each service change is relayed as a bare
 * notification, so listeners call GetCurrentStatuses to read the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Core;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData
{
    public class SyncWorkManager : ISyncWorkManager
    {
        private readonly IQueuedExecutionService _queuedExecutionService;

        private EventHandler? _onSyncWorkStatusesChanged;
        /// <summary>
        /// Counts listeners: the add that takes it from 0 to 1 hooks the service, and the remove
        /// that returns it to 0 unhooks it.
        /// </summary>
        private int _subscriptionsCount;

        public SyncWorkManager(IQueuedExecutionService queuedExecutionService)
        {
            _queuedExecutionService = queuedExecutionService;
        }

        public event EventHandler OnSyncWorkStatusesChanged
        {
            add
            {
                // Interlocked keeps the count consistent when listeners are added or removed from
                // different threads.
                if (Interlocked.Increment(ref _subscriptionsCount) == 1)
                {
                    _queuedExecutionService.QueuedExecutionChanged += OnQueuedExecutionChanged;
                }

                _onSyncWorkStatusesChanged += value;
            }
            remove
            {
                _onSyncWorkStatusesChanged -= value;

                if (Interlocked.Decrement(ref _subscriptionsCount) == 0)
                {
                    _queuedExecutionService.QueuedExecutionChanged -= OnQueuedExecutionChanged;
                }
            }
        }

        /// <summary>
        /// Statuses from every group are collected into a set, so duplicates collapse: four
        /// awaiting executions and one failed one yield {AwaitingTransmission, Failed}. With no
        /// groups, the set is empty.
        /// </summary>
        public async Task<ISet<SyncStatus>> GetCurrentStatuses()
        {
            // Maps every QueuedExecutionStatus to a SyncStatus explicitly so that
            // any new QueuedExecutionStatus value added in the future causes this method
            // to throw, forcing the developer to handle it intentionally.
            return await _queuedExecutionService.GetAllQueuedExecutionGroups()
                .SelectMany(group => group.QueuedExecutions.ToAsyncEnumerable())
                .Select(x => x.Status switch
                {
                    QueuedExecutionStatus.AwaitingTransmission => SyncStatus.AwaitingTransmission,
                    QueuedExecutionStatus.Transmitting => SyncStatus.Transmitting,
                    QueuedExecutionStatus.Failed => SyncStatus.Failed,
                    QueuedExecutionStatus.Cancelled => SyncStatus.Cancelled,
                    QueuedExecutionStatus.Completed => SyncStatus.Completed,
                    _ => throw new ProgrammerSanityException($"Unknown queued execution status '{x.Status}'")
                })
                .ToHashSetAsync();
        }

        private void OnQueuedExecutionChanged(object? sender, QueuedExecution queuedExecution)
        {
            // The changed execution is not passed on, and nothing is raised while there are no
            // listeners.
            _onSyncWorkStatusesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
