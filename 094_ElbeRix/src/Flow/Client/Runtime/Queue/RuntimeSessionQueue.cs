/*
 * Holds a runtime session's pending queue items, grouped into buckets by process identity, and
 * runs them against the session's runtime server. The buckets list serves as its own lock, and
 * readers get array snapshots so that enumeration happens outside the lock. Enqueue may run an
 * item at once and queues it only if that attempt fails. Each change to the buckets marks the
 * session dirty. Pack and the packing constructor turn the buckets into a
 * PackedRuntimeSessionQueue and back.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    internal class RuntimeSessionQueue : ICanBePacked
    {
        private const string TASK_CANCELED_EXCEPTION = "TaskCanceledException";

        private readonly RuntimeSession session;
        private readonly List<QueueBucket> buckets = new List<QueueBucket>();

        public RuntimeSessionQueue(RuntimeSession session)
        {
            this.session = session;
        }

        internal RuntimeSession Session
        {
            get { return session; }
        }

        public IEnumerable<T> OfType<T>() where T : QueueItem
        {
            // Filters a snapshot of every item across all buckets.
            return AllTasks.OfType<T>();
        }

        public bool Any()
        {
            var result = AllTasks.Any();
            return result;
        }

        public IEnumerable<QueueBucket> Buckets
        {
            get
            {
                lock (buckets)
                {
                    return buckets.ToArray();
                }
            }
        }

        public void Remove(QueueBucket bucket)
        {
            lock (buckets)
            {
                buckets.Remove(bucket);
            }
            BecomeDirty();
        }

        private void ExecuteQueueItem(QueueItem item)
        {
            // A new runtime server bus is created for each execution, and the run is timed under
            // the item's PerformanceMeasurementKey.
            RootTimeMeasurement.Measure(item.PerformanceMeasurementKey, measurement => item.Execute(this.Session, this.Session.CreateRuntimeServerBus(), this.Session.PackingKit, measurement));
        }

        internal void BecomeDirty()
        {
            session.BecomeDirty();
        }

        internal bool TryExecute(QueueItem item, out bool shouldContinue)
        {
            try
            {
                ExecuteQueueItem(item);
                shouldContinue = true;
                return true;
            }
            catch (Exception ex)
            {
                // The match is by type name, so any type named TaskCanceledException counts,
                // whether thrown directly or as the immediate inner exception. Deeper nesting is
                // not examined.
                bool isTaskCanceledException = (ex.GetType().Name == TASK_CANCELED_EXCEPTION) || (ex.InnerException != null ? ex.InnerException.GetType().Name == TASK_CANCELED_EXCEPTION : false);

                // Network-type failures stop processing and leave LastError untouched, so the item
                // keeps its earlier error text.
                if (ex is TransportException || (ex is FlowClientUserMessageException && (ex as FlowClientUserMessageException).IsNetworkError) || isTaskCanceledException)
                {
                    shouldContinue = false;
                    return false;
                }

                // Any other failure lets processing continue and records the error on the item:
                // DetailText for user-message exceptions, and the plain Message otherwise.
                shouldContinue = true;

                if (ex is FlowClientUserMessageException) item.LastError = (ex as FlowClientUserMessageException).DetailText;
                else item.LastError = ex.Message;

                return false;
            }
        }

        internal void Enqueue(QueueItem item, string title, string icon, bool tryRightAway)
        {
            // shouldContinue is ignored here. A failed immediate attempt of either kind still
            // queues the item, carrying whatever LastError TryExecute set.
            if (tryRightAway)
            {
                bool shouldContinue = false;

                if (TryExecute(item, out shouldContinue))
                {
                    return;
                }
            }

            lock (buckets)
            {
                // Items share a bucket by ProcessIdentity. Title and icon are used only when a new
                // bucket is created, so an existing bucket keeps its own.
                var bucket = buckets.FirstOrDefault(b => b.ProcessIdentity == item.ProcessIdentity);
                if (bucket == null)
                {
                    bucket = new QueueBucket(this, item.ProcessIdentity, title, icon);
                    buckets.Add(bucket);
                }
                
                bucket.Add(item);
                session.BecomeDirty();
            }
        }

        private IEnumerable<QueueItem> AllTasks
        {
            get
            {
                IEnumerable<QueueItem> result;

                lock (buckets)
                {
                    result = buckets.SelectMany(b => b.Tasks).ToArray();
                }

                return result;
            }
        }

        public void PopulateBucketsHelpRequestProperties(Dictionary<Guid, SharedHelpRequestUpdatedProperties> helpRequestUpdates)
        {
            lock (buckets)
            {
                foreach (QueueBucket bucket in buckets)
                {
                    // Buckets whose handover identity has no entry in the updates are left
                    // unchanged.
                    Guid taskHandoverIdentity = bucket.GetTaskHandoverIdentity();

                    if (!helpRequestUpdates.ContainsKey(taskHandoverIdentity))
                        continue;

                    bucket.SetHelpRequestStatus(helpRequestUpdates[taskHandoverIdentity].Status);
                    bucket.SetHelpRequestResponseComment(helpRequestUpdates[taskHandoverIdentity].ResponseComment);
                }
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedRuntimeSessionQueue
            {
                Buckets = Packer.PackMany(buckets.Cast<ICanBePacked>(), packingContext)
            };
        }

        public RuntimeSessionQueue(PackedRuntimeSessionQueue packed, PackingContext context)
        {
            session = context.Peek<RuntimeSession>();
            // The session is taken from the top of the context. This queue, and the session as
            // IWorkflowSupplier, are pushed before the buckets are unpacked, so both stay on the
            // context throughout UnpackMany. They are not popped here.
            context.Push(this);
            context.Push<IWorkflowSupplier>(this.Session);
            buckets = Unpacker.UnpackMany<QueueBucket>(packed.Buckets, context).ToList();
        }
    }
}
