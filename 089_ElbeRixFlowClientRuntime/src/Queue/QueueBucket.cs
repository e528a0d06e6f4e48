/*
 * Groups the queued steps of one process into a bucket that runs them in order through an
 * IRuntimeSessionQueue and tracks help-request state. Execute keeps taking the first pending item
 * and asks the queue to TryExecute it. On success it records a historical copy and removes the
 * item; it stops at the first failure or when the queue says not to continue. Status is derived
 * from the pending list: empty is Done, any item with a LastError is Faulted, otherwise Waiting.
 * Help requests go through the first erroring item that supports them, and changes are persisted
 * with queue.Save.
 */
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class QueueBucket : IPendingWorkflowAction, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Items still to run, in execution order; Execute always takes the first one. Methods that
        /// read or change it do so under mutex.
        /// </summary>
        private readonly List<QueueItem> pendingItems = new List<QueueItem>();
        /// <summary>
        /// Historical copies of items that ran successfully, in completion order; Parts lists them
        /// before the pending items.
        /// </summary>
        private readonly List<HistoricalQueueItem> completedItems = new List<HistoricalQueueItem>();
        /// <summary>
        /// Not packed, so each instance, including an unpacked one, gets a fresh value; Identifier
        /// exposes it and QueueWorker reports status under it.
        /// </summary>
        private readonly Guid identity = Guid.NewGuid();
        private readonly object mutex = new object();

        private readonly Guid processIdentity;
        private readonly string title;
        private readonly string icon;
        private readonly IRuntimeSessionQueue queue;

        private SharedHelpRequestStatus helpRequestStatus { get; set; }
        private string helpRequestComment { get; set; }
        private bool hasHelpRequest { get; set; }

        public DateTime LastModified { get; private set; }

        public Guid ProcessIdentity => processIdentity;

        public SharedHelpRequestStatus HelpRequestStatus => helpRequestStatus;
        public string HelpRequestComment => helpRequestComment;
        public bool HasHelpRequest => hasHelpRequest;

        public bool CanAskForHelp => HelpTaskOrNull != null;

        public QueueBucket(IRuntimeSessionQueue queue, Guid processIdentity, string title, string icon)
        {
            this.processIdentity = processIdentity;
            this.title = title;
            this.icon = icon;
            this.queue = queue;
            hasHelpRequest = false;
        }

        public void SetHelpRequestStatus(SharedHelpRequestStatus newHelpRequestStatus)
        {
            helpRequestStatus = newHelpRequestStatus;
            // Any status other than Resolved counts as an open help request; Resolved clears the
            // flag.
            hasHelpRequest = helpRequestStatus != SharedHelpRequestStatus.Resolved;
        }

        /// <summary>
        /// Storing a response comment marks the bucket as having a help request whatever the
        /// current status is.
        /// </summary>
        public void SetHelpRequestResponseComment(string comment)
        {
            helpRequestComment = comment;
            hasHelpRequest = true;
        }

        public void Add(QueueItem item)
        {
            lock (mutex)
            {
                pendingItems.Add(item);
            }

            // Stamped outside the lock, in local time.
            LastModified = DateTime.Now;
        }

        /// <summary>
        /// Returns the same bucket for chaining. Passing update false keeps an already restored
        /// LastModified instead of stamping the current time, which the constructors rely on.
        /// </summary>
        public QueueBucket WithItems(IEnumerable<QueueItem> items, bool update = true)
        {
            lock (mutex)
            {
                pendingItems.AddRange(items);
            }

            if (update)
            {
                LastModified = DateTime.Now;
            }

            return this;
        }

        public bool HasPendingItems
        {
            get
            {
                lock (mutex)
                {
                    return pendingItems.Count > 0;
                }
            }
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it without holding the lock while the pending
        /// list changes.
        /// </summary>
        internal IReadOnlyCollection<QueueItem> GetTasks()
        {
            lock (mutex)
            {
                return pendingItems.ToList();
            }
        }

        public bool HasErrors
        {
            get
            {
                lock (mutex)
                {
                    return pendingItems.Any(i => !string.IsNullOrEmpty(i.LastError));
                }
            }
        }

        public IEnumerable<HistoricalQueueItem> GetCompletedItems()
        {
            lock (mutex)
            {
                return completedItems.ToList();
            }
        }

        public bool HasAnyCompletedItems()
        {
            return completedItems.Any();
        }

        /// <summary>
        /// When no pending item is in error with help support, it returns an empty string without
        /// contacting anything.
        /// </summary>
        public Task<string> AskForHelp(string comment, string errorMessage, string instanceName, string transactionName)
        {
            var task = HelpTaskOrNull;
            if (task != null)
                return task.AskForHelp(queue.Session, comment, errorMessage, instanceName, transactionName);

            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Only a help task that is a HandoverQueueItem carries a handover identity; otherwise
        /// Guid.Empty.
        /// </summary>
        public Guid GetTaskHandoverIdentity()
        {
            if (HelpTaskOrNull is HandoverQueueItem h)
                return h.HandoverIdentity;

            return Guid.Empty;
        }

        /// <summary>
        /// First pending item whose Status is Error (non-empty LastError, not completed) and that
        /// supports help, taken from a snapshot of the pending list.
        /// </summary>
        public QueueItem HelpTaskOrNull => GetTasks().FirstOrDefault(t => t.Status == PendingWorkflowActionPartStatus.Error && t.CanAskForHelp);

        public string Title => title;

        public string IconString => icon;

        public string Identifier => identity.ToString();

        /// <summary>
        /// Example: with three pending items where the second has LastError "timeout", this is
        /// Faulted. Once that error is cleared it is Waiting, and after all three ran it is Done.
        /// </summary>
        public PendingWorkflowActionStatus Status
        {
            get
            {
                if (pendingItems.Count == 0)
                    return PendingWorkflowActionStatus.Done;
                else if (HasErrors)
                    return PendingWorkflowActionStatus.Faulted;
                return PendingWorkflowActionStatus.Waiting;
            }
        }

        /// <summary>
        /// Runs with callbacks that do nothing.
        /// </summary>
        public async Task<bool> Execute()
        {
            return await Execute(_ => { }, (_, __) => { });
        }

        /// <summary>
        /// Removes every pending item with that identifier, or none if it is unknown, then saves
        /// the queue.
        /// </summary>
        public void RemoveTask(string taskIdentifier)
        {
            lock (mutex)
            {
                pendingItems.RemoveAll(i => i.Identifier == taskIdentifier);
            }

            queue.Save();
        }

        /// <summary>
        /// Clearing the error puts the item back to Waiting so the bucket can run again; the queue
        /// is saved even when no item matched.
        /// </summary>
        public async ValueTask ResetTask(string taskIdentifier)
        {
            lock (mutex)
            {
                pendingItems.FirstOrNone(i => i.Identifier == taskIdentifier).IfSome(i => i.LastError = null);
            }

            await queue.Save();
        }

        private QueueItem GetFirstQueuedItem()
        {
            lock (mutex)
            {
                return pendingItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the last ShouldContinue from the queue, or true when nothing was pending. A
        /// failure stops this bucket, but the returned flag still tells the caller whether to go on
        /// to other buckets.
        /// </summary>
        public async Task<bool> Execute(Action<QueueItem> startedExecution, Action<QueueItem, IMaybe<string>> finishedExecution)
        {
            bool shouldContinue = true;

            while (HasPendingItems)
            {
                // The item stays in the pending list while it runs, so Parts and Status still
                // include it until it succeeds.
                var item = GetFirstQueuedItem();
                startedExecution(item);

                // TryExecute decides both whether this item succeeded and whether processing
                // should go on.
                var status = await queue.TryExecute(item);
                shouldContinue = status.ShouldContinue;

                if (status.Success)
                {
                    // BecomeHistoricalOrNull always returns an item, so each successful step is
                    // recorded and the help request is reset to Resolved.
                    var historical = item.BecomeHistoricalOrNull();

                    if (historical != null)
                    {
                        lock (mutex)
                        {
                            completedItems.Add(historical);
                        }

                        SetHelpRequestStatus(SharedHelpRequestStatus.Resolved);
                    }

                    // Marking it completed before removal makes the removed item report Done to
                    // finishedExecution.
                    item.MakeCompleted();

                    lock (mutex)
                    {
                        pendingItems.Remove(item);
                    }

                    finishedExecution(item, Actually.No<string>());
                }
                else
                {
                    // The failed item stays first in the pending list. A null LastError is passed
                    // as an empty string, which QueueWorker still treats as a failure because it
                    // checks IsSome.
                    finishedExecution(item, (item.LastError ?? "").ToSome());

                    break;
                }

                // A successful item can still end the loop when the queue asks not to continue.
                if (!shouldContinue)
                    break;
            }

            // Stamped and saved once after the loop, whether it ended by emptying the list, by a
            // failure or by a stop request.
            LastModified = DateTime.Now;
            await queue.Save();

            return shouldContinue;
        }

        private QueueItem GetErrorTaskOrNull()
        {
            lock (mutex)
            {
                return pendingItems.FirstOrDefault(i => !string.IsNullOrEmpty(i.LastError));
            }
        }

        /// <summary>
        /// Clears only the first erroring item; other items keep their LastError, so Status can
        /// stay Faulted.
        /// </summary>
        public async ValueTask ResetStatus()
        {
            var item = GetErrorTaskOrNull();
            if (item != null)
            {
                item.LastError = null;

                await queue.Save();
            }
        }

        /// <summary>
        /// Completed items come first, then pending ones, copied into a new list under the lock.
        /// </summary>
        public IEnumerable<IPendingWorkflowActionPart> Parts
        {
            get
            {
                lock (mutex)
                {
                    return
                        completedItems.Cast<IPendingWorkflowActionPart>()
                        .Concat(pendingItems.Cast<IPendingWorkflowActionPart>())
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Withdraws help through the first help-capable erroring item before asking the queue to
        /// remove the whole bucket.
        /// </summary>
        public async ValueTask Delete()
        {
            var task = HelpTaskOrNull;
            if (task != null)
            {
                await task.DeleteHelp(queue.Session);
            }

            LastModified = DateTime.Now;

            await queue.Remove(this);
        }

        /// <summary>
        /// Null when no pending item has an error; otherwise the error text of the first one.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (!HasErrors)
                    return null;

                return GetErrorTaskOrNull().LastError;
            }
        }

        #region PackingHelpers

        /// <summary>
        /// These explicit members let the interface set the help fields directly, without the flag
        /// logic in SetHelpRequestStatus.
        /// </summary>
        SharedHelpRequestStatus IPendingWorkflowAction.HelpRequestStatus { get => helpRequestStatus; set => helpRequestStatus = value; }
        string IPendingWorkflowAction.HelpRequestResponseComment { get => helpRequestComment; set => helpRequestComment = value; }
        bool IPendingWorkflowAction.HasHelpRequest { get => hasHelpRequest; set => hasHelpRequest = value; }

        /// <summary>
        /// LastModified is written with the invariant culture so the packed constructor can parse
        /// it back under any locale; the help status is stored by enum name.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedQueueBucket
            {
                Tasks = Packer.PackMany(GetTasks().Cast<ICanBePacked>(), packingContext),
                CompletedTasks = Packer.PackMany(completedItems.Cast<ICanBePacked>(), packingContext),
                Icon = icon,
                ProcessIdentity = processIdentity,
                Title = title,
                LastModified = LastModified.ToString(CultureInfo.InvariantCulture),
                HasHelpRequest = hasHelpRequest,
                HelpRequestStatus = helpRequestStatus.ToString(),
                HelpRequestResponseComment = helpRequestComment
            };
        }

        /// <summary>
        /// Takes the queue from the packing context with Peek&lt;RuntimeSessionQueue&gt;, so that
        /// queue must be on the context while unpacking.
        /// </summary>
        public QueueBucket(PackedQueueBucket packed, PackingContext context)
            : this(context.Peek<RuntimeSessionQueue>(), packed.ProcessIdentity, packed.Title, packed.Icon)
        {
            // A missing value leaves LastModified at DateTime.MinValue.
            if (packed.LastModified != null)
            {
                this.LastModified = DateTime.Parse(packed.LastModified, CultureInfo.InvariantCulture);
            }

            WithItems(Unpacker.UnpackMany<QueueItem>(packed.Tasks, context), false);
            // A null result from unpacking the completed tasks is treated as no completed items.
            completedItems.AddRange(Unpacker.UnpackMany<HistoricalQueueItem>(packed.CompletedTasks, context) ?? Enumerable.Empty<HistoricalQueueItem>());

            hasHelpRequest = packed.HasHelpRequest;
            var helpRequestStatusType = typeof(SharedHelpRequestStatus);
            if (packed.HelpRequestStatus != null)
            {
                // Parsed case-insensitively by name; a missing name falls back to the enum's
                // default value.
                helpRequestStatus = (SharedHelpRequestStatus)Enum.Parse(helpRequestStatusType, packed.HelpRequestStatus, true);
            }
            else
            {
                helpRequestStatus = default(SharedHelpRequestStatus);
            }
            helpRequestComment = packed.HelpRequestResponseComment;
        }

        /// <summary>
        /// Rebuilds a bucket from already unpacked parts, keeping the given LastModified because
        /// WithItems is called with update false.
        /// </summary>
        public QueueBucket(IRuntimeSessionQueue runtimeSessionQueue, IEnumerable<QueueItem> tasks, IEnumerable<HistoricalQueueItem> completedItems, string icon, Guid processIdentity, string title, DateTime lastModified, bool hasHelpRequest, SharedHelpRequestStatus helpRequestStatus, string helpRequestResponseComment)
            : this(runtimeSessionQueue, processIdentity, title, icon)
        {
            LastModified = lastModified;
            WithItems(tasks, update: false);
            this.completedItems.AddRange(completedItems);

            this.hasHelpRequest = hasHelpRequest;
            this.helpRequestStatus = helpRequestStatus;
            this.helpRequestComment = helpRequestResponseComment;
        }

        #endregion
    }
}
