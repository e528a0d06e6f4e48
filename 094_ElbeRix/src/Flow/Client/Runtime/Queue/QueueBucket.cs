/*
 * Groups the queue items for one process identity and runs them in order through the owning
 * RuntimeSessionQueue. Each finished item is kept as a historical item, and the bucket also tracks
 * a help-request status and comment. Execute works through pendingItems from the front, and once
 * the list is empty, Delete removes the bucket from the queue. Status, errors and help eligibility
 * are all worked out from the pending items only. Pack and the unpacking constructor round-trip
 * this state through PackedQueueBucket, and unpacking needs a RuntimeSessionQueue on the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using System.Globalization;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    internal class QueueBucket : IPendingWorkflowAction, ICanBePacked
    {
        private readonly Guid processIdentity;
        private readonly string title;
        private readonly string icon;
        private readonly RuntimeSessionQueue queue;

        private SharedHelpRequestStatus helpRequestStatus { get; set; }

        private string helpRequestComment { get; set; }

        private bool hasHelpRequest { get; set; }

        public SharedHelpRequestStatus HelpRequestStatus
        {
            get
            {
                return helpRequestStatus;
            }
        }

        public string HelpRequestComment
        {
            get
            {
                return helpRequestComment;
            }
        }

        public bool HasHelpRequest
        {
            get
            {
                return hasHelpRequest;
            }
        }

        public void SetHelpRequestStatus(SharedHelpRequestStatus newHelpRequestStatus)
        {
            helpRequestStatus = newHelpRequestStatus;

            // Any status other than Resolved counts as an open help request, so passing Resolved
            // clears HasHelpRequest and anything else sets it.
            hasHelpRequest = helpRequestStatus != SharedHelpRequestStatus.Resolved;
        }

        public void SetHelpRequestResponseComment(string comment)
        {
            helpRequestComment = comment;
            // Receiving a response comment marks the request as open, whatever the current status
            // is.
            hasHelpRequest = true;
        }

        private readonly List<QueueItem> pendingItems = new List<QueueItem>();
        private readonly List<HistoricalQueueItem> completedItems = new List<HistoricalQueueItem>();
        /// <summary>
        /// Made fresh for each instance and never packed, so an unpacked bucket gets a new
        /// Identifier.
        /// </summary>
        private readonly Guid identity = Guid.NewGuid();

        public QueueBucket(RuntimeSessionQueue queue, Guid processIdentity, string title, string icon)
        {
            this.processIdentity = processIdentity;
            this.title = title;
            this.icon = icon;
            this.queue = queue;

            hasHelpRequest = false;
        }

        public void Add(QueueItem item)
        {
            pendingItems.Add(item);
            LastModified = DateTime.Now;
        }

        public QueueBucket WithItems(IEnumerable<QueueItem> items)
        {
            pendingItems.AddRange(items);
            LastModified = DateTime.Now;
            // Returns this same instance so that creation and filling can be chained.
            return this;
        }

        internal IEnumerable<QueueItem> Tasks
        {
            get { return pendingItems; }
        }

        public DateTime LastModified { get; private set; }

        public Guid ProcessIdentity
        {
            get { return processIdentity; }
        }

        public bool HasErrors
        {
            get
            {
                // True when any pending task has a non-empty LastError; completed items are never
                // checked.
                return Tasks.Any(i => !string.IsNullOrEmpty(i.LastError));
            }
        }

        public bool CanAskForHelp
        {
            get
            {
                return HelpTaskOrNull != null;
            }
        }

        public string AskForHelp(string comment, string errorMessage, string instanceName, string transactionName)
        {
            QueueItem item = HelpTaskOrNull;
            if (item != null)
            {
                return item.AskForHelp(queue.Session, comment, errorMessage, instanceName, transactionName);
            }
            // Returns an empty string when no pending task is both faulted and able to ask for
            // help.
            return string.Empty;
        }

        public Guid GetTaskHandoverIdentity()
        {
            QueueItem item = HelpTaskOrNull;

            // Only a handover item carries a handover identity; in every other case Guid.Empty is
            // returned.
            if (item != null && item is HandoverQueueItem)
            {
                HandoverQueueItem itemCasted = (HandoverQueueItem)item;
                return itemCasted.HandoverIdentity;
            }

            return Guid.Empty;
        }

        public QueueItem HelpTaskOrNull
        {
            get
            {
                // Picks the first pending task, in queue order, whose status is Error and which
                // allows a help request.
                return Tasks.FirstOrDefault(t => t.Status == PendingWorkflowActionPartStatus.Error && t.CanAskForHelp);
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string IconString
        {
            get
            {
                return icon;
            }
        }

        public string Identifier
        {
            get
            {
                return identity.ToString();
            }
        }

        public PendingWorkflowActionStatus Status
        {
            get
            {
                // An empty list is Done before errors are checked. One pending item with a
                // LastError gives Faulted, and one without gives Waiting.
                if (!pendingItems.Any()) return PendingWorkflowActionStatus.Done;
                if (HasErrors) return PendingWorkflowActionStatus.Faulted;
                return PendingWorkflowActionStatus.Waiting;
            }
        }

        public void Execute()
        {
            bool shouldContinueQueueExecution = false;
            // The continue flag is discarded here, so callers of this overload cannot stop the
            // wider queue.
            Execute(out shouldContinueQueueExecution);
        }

        public void Execute(out bool shouldContinue)
        {
            // Starts as true, so if nothing is pending the caller is told to go on.
            shouldContinue = true;

            while (pendingItems.Any())
            {
                // Always takes the head task, so tasks run strictly in the order they were added.
                QueueItem task = pendingItems.FirstOrDefault();

                // If TryExecute fails, the task stays at the head for a later attempt and this run
                // stops; shouldContinue keeps whatever value TryExecute gave it.
                if (queue.TryExecute(task, out shouldContinue))
                {
                    HistoricalQueueItem historicalQueueItem = task.BecomeHistoricalOrNull();

                    if(historicalQueueItem != null)
                    {
                        completedItems.Add(historicalQueueItem);
                        // A task that leaves a historical record resolves the help status, which
                        // also clears HasHelpRequest.
                        SetHelpRequestStatus(SharedHelpRequestStatus.Resolved);
                    }

                    pendingItems.Remove(task);

                    // Once the last task is gone the bucket removes itself from the queue, and the
                    // loop ends because the list is empty.
                    if (!pendingItems.Any()) Delete();
                }
                else
                {
                    break;
                }

                if (!shouldContinue)
                {
                    break;
                }
            }

            // The bucket is stamped and the queue marked dirty even when no task ran.
            LastModified = DateTime.Now;
            queue.BecomeDirty();
        }

        public void ResetStatus()
        {
            QueueItem faultTask = Tasks.FirstOrDefault(t => !string.IsNullOrEmpty(t.LastError));
            // Only the first faulted task is cleared, so with two faulted tasks HasErrors stays
            // true after one call.
            if (faultTask != null) faultTask.LastError = null;
        }

        public IEnumerable<IPendingWorkflowActionPart> Parts
        {
            // Completed parts come first, then pending ones, which gives the execution order.
            get { return completedItems.Cast<IPendingWorkflowActionPart>().Concat(pendingItems.Cast<IPendingWorkflowActionPart>()); }
        }

        public void Delete()
        {
            QueueItem helpItem = HelpTaskOrNull;
            // Any outstanding help request is cleaned up in the session before the bucket leaves
            // the queue.
            if (helpItem != null) helpItem.DeleteHelp(queue.Session);

            LastModified = DateTime.Now;
            queue.Remove(this);
        }

        public string ErrorMessage
        {
            get
            {
                // Uses the same test as HasErrors, so First always finds a match whenever it runs.
                return HasErrors ? Tasks.First(t => !string.IsNullOrEmpty(t.LastError)).LastError : null;
            }
        }

        /// <summary>
        /// These explicit interface setters write the fields directly and skip the HasHelpRequest
        /// recompute that SetHelpRequestStatus does.
        /// </summary>
        SharedHelpRequestStatus IPendingWorkflowAction.HelpRequestStatus
        {
            get
            {
                return helpRequestStatus;
            }
            set
            {
                helpRequestStatus = value;
            }
        }

        string IPendingWorkflowAction.HelpRequestResponseComment
        {
            get
            {
                return helpRequestComment;
            }
            set
            {
                helpRequestComment = value;
            }
        }

        bool IPendingWorkflowAction.HasHelpRequest
        {
            get
            {
                return hasHelpRequest;
            }
            set
            {
                hasHelpRequest = value;
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // LastModified is written as an invariant-culture string and the status as its enum
            // name, which matches the parsing in the unpacking constructor.
            return new PackedQueueBucket
            {
                Tasks = Packer.PackMany(Tasks.Cast<ICanBePacked>(), packingContext),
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
        /// The RuntimeSessionQueue is read from the top of the packing context, so the caller must
        /// push it before unpacking.
        /// </summary>
        public QueueBucket(PackedQueueBucket packed, PackingContext context)
            : this (
                context.Peek<RuntimeSessionQueue>(), 
                packed.ProcessIdentity, 
                packed.Title, 
                packed.Icon)
        {
            // When no time was stored, LastModified keeps the DateTime default.
            if(packed.LastModified != null) LastModified = DateTime.Parse(packed.LastModified, CultureInfo.InvariantCulture);
            // Added without WithItems, which would stamp the current time over the stored one.
            pendingItems.AddRange(Unpacker.UnpackMany<QueueItem>(packed.Tasks, context));
            // A missing completed-task list is treated as empty.
            completedItems.AddRange(Unpacker.UnpackMany<HistoricalQueueItem>(packed.CompletedTasks, context) ?? Enumerable.Empty<HistoricalQueueItem>());
            hasHelpRequest = packed.HasHelpRequest;
            Type enumType = typeof(SharedHelpRequestStatus);
            // The status name is parsed case-insensitively, and a missing value falls back to New.
            if(packed.HelpRequestStatus != null) helpRequestStatus = (SharedHelpRequestStatus)Enum.Parse(enumType, packed.HelpRequestStatus, true);
            else helpRequestStatus = SharedHelpRequestStatus.New;
            helpRequestComment = packed.HelpRequestResponseComment;
        }
    }
}
