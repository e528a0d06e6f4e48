/*
 * Runs buckets in the order given, skipping any that are not Waiting, so Done and Faulted buckets
 * are left alone. The delegate hears Working when an item starts, then Failed or Completed when it
 * ends, keyed by bucket and item identifiers. If a bucket's Execute returns false, the remaining
 * buckets are not run.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class QueueWorker
    {
        public async Task Run(IReadOnlyCollection<QueueBucket> buckets, IQueueWorkerDelegate workerDelegate)
        {
            foreach (var bucket in buckets)
            {
                if (bucket.Status != PendingWorkflowActionStatus.Waiting)
                    continue;
                if (!await bucket.Execute(item => workerDelegate.StatusChanged(bucket.Identifier, item.Identifier, QueueItemStatus.Working), (item, error) => workerDelegate.StatusChanged(bucket.Identifier, item.Identifier, error.IsSome() ? QueueItemStatus.Failed : QueueItemStatus.Completed)))
                    break;
            }
        }
    }
}
