/*
 * Keeps a session's pending queue items grouped into one bucket per process identity, and writes
 * the whole set to the session's queue storage after Enqueue and Remove. Enqueue may first run the
 * item through TryExecute, which executes it against a fresh server bus under a time measurement
 * and records failure text on the item instead of throwing. bucketSemaphore guards the bucket list
 * and semaphore makes saves run one at a time, each clearing storage and rewriting the full queue.
 * Read rebuilds a queue from its packed form and Create rebuilds it from JSON; both expect a
 * RuntimeSession on top of the packing context.
 */
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class RuntimeSessionQueue : IRuntimeSessionQueue, ICanBePacked, ITypeConvertable
    {
        public RuntimeSession Session { get; }
        /// <summary>
        /// Kit that creates the packing context for every Save; the restoring constructors take it
        /// from Session.PackingKit, not from a caller argument.
        /// </summary>
        private readonly IPackingKit writerPackingKit;
        /// <summary>
        /// Guards the buckets list; every read or change of the list waits on it, and as a
        /// non-reentrant Semaphore it must not be awaited again by code already holding it.
        /// </summary>
        private readonly Semaphore bucketSemaphore = new Semaphore(1, 1);
        private readonly List<QueueBucket> buckets = new List<QueueBucket>();
        private readonly Semaphore semaphore = new Semaphore(1, 1);

        public RuntimeSessionQueue(RuntimeSession session, IPackingKit writerPackingKit)
        {
            Session = session;
            this.writerPackingKit = writerPackingKit;        
        }

        public IEnumerable<T> OfType<T>() where T : QueueItem
        {
            return AllTasks.OfType<T>();
        }

        public bool Any()
        {
            return AllTasks.Any();
        }

        /// <summary>
        /// Removes matching buckets under the lock but, unlike Remove, does not call Save, so
        /// storage keeps them until the next save.
        /// </summary>
        public void RemoveAll(Predicate<QueueBucket> predicate)
        {
            bucketSemaphore.WaitOne();

            buckets.RemoveAll(predicate);

            bucketSemaphore.Release();
        }

        public bool HasErrors
        {
            get
            {
                try
                {
                    bucketSemaphore.WaitOne();

                    return buckets.Any(x => x.HasErrors);
                }
                finally
                {
                    bucketSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it freely; later additions
        /// or removals are not reflected.
        /// </summary>
        public IReadOnlyCollection<QueueBucket> GetBuckets()
        {
            try
            {
                bucketSemaphore.WaitOne();

                return buckets.ToList();
            }
            finally
            {
                bucketSemaphore.Release();
            }
        }

        /// <summary>
        /// Save still runs when the bucket was not in the list, since List.Remove then just returns
        /// false.
        /// </summary>
        public async Task Remove(QueueBucket bucket)
        {
            bucketSemaphore.WaitOne();

            buckets.Remove(bucket);

            bucketSemaphore.Release();

            await Save();
        }

        /// <summary>
        /// Each execution gets a new bus from Session.CreateRuntimeServerBus and is timed under the
        /// item's PerformanceMeasurementKey; exceptions from Execute reach the caller.
        /// </summary>
        private async Task ExecuteQueueItem(QueueItem item)
        {
            await RootTimeMeasurement.MeasureAsync(item.PerformanceMeasurementKey, (TimeMeasurement measurement) => 
                item.Execute(
                    Session, 
                    Session.CreateRuntimeServerBus(), 
                    Session.PackingKit, 
                    measurement));
        }

        /// <summary>
        /// Returns an empty queue when no entry exists and also when reading fails for any reason,
        /// so an unreadable entry is overwritten by the next Save of this queue.
        /// </summary>
        public static async ValueTask<RuntimeSessionQueue> Read(RuntimeSession session, IPersistentStorageEntryReader reader, IPackingKit packingKit)
        {
            if (!reader.Exists())
            {
                return new RuntimeSessionQueue(session, packingKit);
            }

            try
            {
                var packingContext = packingKit.CreatePackingContext();

                // The unpacking constructor peeks the RuntimeSession from the context, so it has
                // to be pushed before the read.
                packingContext.Push(session);

                return await reader.ReadPackedEntry<RuntimeSessionQueue>(packingContext);
            }
            catch
            {
                return new RuntimeSessionQueue(session, packingKit);
            }
        }

        public async Task Save()
        {
            // Release runs in finally, so a failed Clear or write does not block later saves.
            semaphore.WaitOne();

            try
            {
                var writer = Session.StorageManager.QueueWriter();

                await writer.Clear();
                await writer.WritePackedEntry(writerPackingKit.CreatePackingContext(), this);
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Exceptions from the item are not rethrown: they become LastError and a status whose
        /// first value is false, while success gives true for both values.
        /// </summary>
        public async Task<QueueExecuteStatus> TryExecute(QueueItem item)
        {
            try
            {
                await ExecuteQueueItem(item);
                return new QueueExecuteStatus(true, true);
            }
            catch (Exception error)
            {
                if (error is FlowClientUserMessageException fce)
                {
                    item.LastError = fce.DetailText;
                }
                else
                {
                    // For example, an InvalidOperationException with a blank message gives
                    // "Unknown error of type: InvalidOperationException".
                    item.LastError = !string.IsNullOrWhiteSpace(error.Message)
                        ? error.Message
                        : "Unknown error of type: " + error.GetType().Name;
                }

                return new QueueExecuteStatus(false, true);
            }
        }

        public async Task Enqueue(QueueItem item, string title, string icon, bool tryRightAway)
        {
            // An item that runs successfully right away is not stored and causes no save.
            if (tryRightAway && (await TryExecute(item)).Success)
            {
                return;
            }

            bucketSemaphore.WaitOne();

            // Items are grouped by process identity; title and icon are used only when a new
            // bucket is created, so an existing bucket keeps its own.
            var bucket = buckets.FirstOrDefault(b => b.ProcessIdentity == item.ProcessIdentity);
            if (bucket == null)
            {
                bucket = new QueueBucket(this, item.ProcessIdentity, title, icon);
                buckets.Add(bucket);
            }

            bucket.Add(item);

            bucketSemaphore.Release();

            // Save runs after the bucket lock is released because Pack and the JSON converter read
            // buckets through GetBuckets, which waits on the same non-reentrant semaphore.
            await Save();
        }

        private IEnumerable<QueueItem> AllTasks
        {
            get
            {
                try
                {
                    bucketSemaphore.WaitOne();

                    // Flattened into a list inside the lock, so no caller enumerates the bucket
                    // list after the lock has been released.
                    return buckets.SelectMany(b => b.GetTasks()).ToList();
                }
                finally
                {
                    bucketSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Copies status and response comment to each bucket whose task handover identity is a key
        /// in the dictionary; other buckets stay untouched and nothing is saved here.
        /// </summary>
        public void PopulateBucketsHelpRequestProperties(Dictionary<Guid, SharedHelpRequestUpdatedProperties> helpRequestUpdates)
        {
            bucketSemaphore.WaitOne();

            foreach (var bucket in buckets)
            {
                var taskHandoverIdentity = bucket.GetTaskHandoverIdentity();
                if (helpRequestUpdates.ContainsKey(taskHandoverIdentity))
                {
                    bucket.SetHelpRequestStatus(helpRequestUpdates[taskHandoverIdentity].Status);
                    bucket.SetHelpRequestResponseComment(helpRequestUpdates[taskHandoverIdentity].ResponseComment);
                }
            }

            bucketSemaphore.Release();
        }

        #region TypeConformance

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedRuntimeSessionQueue
            {
                Buckets = Packer.PackMany(GetBuckets().Cast<ICanBePacked>(), packingContext)
            };
        }

        public RuntimeSessionQueue(PackedRuntimeSessionQueue packed, PackingContext context)
        {
            Session = context.Peek<RuntimeSession>();
            writerPackingKit = Session.PackingKit;

            // The queue and session are pushed before the buckets are unpacked so that bucket
            // readers can find their owner and workflow supplier in the context.
            context.Push(this);
            context.Push<IWorkflowSupplier>(Session);
            
            buckets = Unpacker.UnpackMany<QueueBucket>(packed.Buckets, context).ToList();
        }

        #endregion

        #region Json

        public static async ValueTask<RuntimeSessionQueue> Create(IJsonReader reader, PackingContext context)
        {
            var instance = new RuntimeSessionQueue(context);

            // The constructor has already pushed this instance as IRuntimeSessionQueue, which
            // QueueBucketTypeConverter peeks; "b" matches
            // RuntimeSessionQueueTypeConverter.BUCKETS_NAME.
            var buckets = (await reader.ReadManyKnown<QueueBucket>("b", context)).ToList();
            instance.buckets.AddRange(buckets);

            return instance;
        }

        private RuntimeSessionQueue(PackingContext context)
        {
            Session = context.Peek<RuntimeSession>();
            writerPackingKit = Session.PackingKit;

            context.Push<IRuntimeSessionQueue>(this);
            context.Push<IWorkflowSupplier>(Session);
        }

        #endregion
    }
}
