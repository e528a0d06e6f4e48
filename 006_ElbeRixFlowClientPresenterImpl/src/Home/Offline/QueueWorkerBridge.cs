/*
 * Starts a runtime queue worker over the current queue buckets and passes each item's status
 * changes on to the presenter's delegate as presenter status values. An empty queue completes at
 * once and no worker is created. The volatile _isRunning flag makes a call that arrives during an
 * active run return at once instead of starting a second worker. The flag is cleared when the run
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Runtime.Queue;
using IQueueWorkerDelegate = ElbeRix.Flow.Client.Presenter.Home.Offline.IQueueWorkerDelegate;
using QueueItemStatus = ElbeRix.Flow.Client.Runtime.Queue.QueueItemStatus;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    public class QueueWorkerBridge : IQueueWorker
    {
        readonly Func<IReadOnlyCollection<QueueBucket>> _getQueue;
        /// <summary>
        /// True from the start of a worker run until that run finishes or throws.
        /// </summary>
        volatile bool _isRunning;

        public QueueWorkerBridge(Func<IReadOnlyCollection<QueueBucket>> getQueue)
        {
            _getQueue = getQueue;
        }

        public Task Run(IQueueWorkerDelegate workerDelegate)
        {
            // Read on every call, before the running check, so the queue is fetched even when a
            // run is already active.
            var queue = _getQueue();

            if (queue.Any())
                return RunAsync(queue, workerDelegate);

            return Task.CompletedTask;
        }

        Task RunAsync(IReadOnlyCollection<QueueBucket> queue, IQueueWorkerDelegate workerDelegate) =>
            Run(queue, workerDelegate);

        async Task Run(IReadOnlyCollection<QueueBucket> queue, IQueueWorkerDelegate workerDelegate)
        {
            // A call during an active run gets a completed task, not the active run's task, so it
            // cannot be used to wait for that run.
            if (_isRunning)
                return;

            _isRunning = true;

            var worker = new QueueWorker();
            try
            {
                await worker.Run(queue, new QueueWorkerDelegateAdapter(workerDelegate));
            }
            finally
            {
                // Reset in a finally, so a worker that throws does not keep later runs from starting.
                _isRunning = false;
            }
        }
    }

    /// <summary>
    /// Lets the runtime worker report status changes to the presenter delegate, converting each
    /// status through StatusMapper.
    /// </summary>
    class QueueWorkerDelegateAdapter : Runtime.Queue.IQueueWorkerDelegate
    {
        readonly IQueueWorkerDelegate _workerDelegate;

        public QueueWorkerDelegateAdapter(IQueueWorkerDelegate workerDelegate)
        {
            _workerDelegate = workerDelegate;
        }

        public void StatusChanged(string groupId, string itemId, QueueItemStatus status)
        {
            _workerDelegate.QueueItemStatusChanged(groupId, itemId, status.MapStatus());
        }
    }
}
