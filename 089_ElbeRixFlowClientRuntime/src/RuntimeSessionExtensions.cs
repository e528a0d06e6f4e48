using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.JobState;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Queue2;
using ElbeRix.Flow.Client.Runtime.Queue2.Builder;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Extension helpers over RuntimeSession that combine the job store, offline queue, suitcases
    /// and storage for the client's job lifecycle.
    /// </summary>
    public static class RuntimeSessionExtensions
    {
        /// <summary>
        /// Runs a connector task on the server for this session, outside any execution, and
        /// returns the packed result.
        /// </summary>
        public static async Task<string> CallConnectorTask(this FlowSession session, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, PackedContent arguments, CancellationToken cancellationToken = default)
        {
            var bus = new ServerErrorTranslationBus<IRuntimeServer<Guid>>(new Remote.RemoteRuntimeServer(session.FlowClient.CreateRemoteChannel(), session.FlowClient.Serializer), session.Translations);
            PackedContent result = await RootTimeMeasurement.MeasureAsync("CONNECTOR_TASK", m => bus.CallAsync((r, measure) => r.ExecuteConnectorTaskAsync(session.SittingKey, workflowIdentity, workflowVersion, connectorTaskId, null, null, arguments, null, false, null, Guid.Empty, null, true, false, false, cancellationToken), m));
            return result.Data;
        }

        /// <summary>
        /// Returns all distinct icon identifier strings referenced by menus and suitcases.
        /// </summary>
        public static IEnumerable<string> GetKnownIconStrings(this RuntimeSession session)
        {
            return session.Menus.Menus.SelectMany(m => m.AllIconStrings).Concat(session.Suitcases.Select(s => s.IconIdentifier)).Distinct();
        }

        /// <summary>
        /// Maps queue part states onto the UI status; any state other than Done or Error, including
        /// values added later, is shown as Waiting.
        /// </summary>
        private static QueueItemStatus CreateStatus(PendingWorkflowActionPartStatus status)
        {
            switch (status)
            {
                case PendingWorkflowActionPartStatus.Done:
                    return QueueItemStatus.Completed;

                case PendingWorkflowActionPartStatus.Waiting:
                    return QueueItemStatus.Waiting;

                case PendingWorkflowActionPartStatus.Error:
                    return QueueItemStatus.Failed;

                default:
                    return QueueItemStatus.Waiting;
            }
        }

        private static OfflineQueueItem CreateItem(IPendingWorkflowActionPart item, string lang, Translations translations)
        {
            // Status and error are passed as delegates, so the snapshot item reads the live part
            // each time rather than freezing its state at copy time.
            return new OfflineQueueItem(item.Identifier, item.GetOverviewText(lang, translations), () => CreateStatus(item.Status), () => item.LastError, item.Timestamp);
        }

        private static OfflineQueueItemGroup CreateGroup(QueueBucket bucket, string lang, Translations translations)
        {
            OfflineQueueItemGroupBuilder offlineQueueItemGroupBuilder = new OfflineQueueItemGroupBuilder(bucket.Identifier, bucket.ProcessIdentity, bucket.Title, bucket.IconString, () => bucket.LastModified);
            // The parts are copied with ToList first, so changes to the bucket while the group is
            // being built do not break the enumeration.
            foreach (IPendingWorkflowActionPart item in bucket.Parts.ToList())
            {
                offlineQueueItemGroupBuilder.Add(CreateItem(item, lang, translations));
            }

            return offlineQueueItemGroupBuilder.Build();
        }

        /// <summary>
        /// Determines whether the session's queue has errors.
        /// </summary>
        /// <param name="session">The runtime session whose queue to examine.</param>
        /// <returns>true if the session's queue has errors; otherwise, false.</returns>
        public static bool HasQueueErrors(this RuntimeSession session)
        {
            return session.Queue.HasErrors;
        }

        /// <summary>
        /// Produces an immutable snapshot of the session's offline queue, preserving group and item order
        /// and excluding empty groups.
        /// </summary>
        /// <param name="session">The runtime session whose queue to snapshot.</param>
        /// <returns>An OfflineQueue containing the snapshot of groups and items; empty groups are omitted.</returns>
        public static OfflineQueue GetQueueCopy(this RuntimeSession session)
        {
            // Language and translations are read once, so every item in one snapshot is rendered
            // in the same language.
            string lang = session.LanguageCode;
            Translations translations = session.FlowSession.Translations;
            OfflineQueueBuilder offlineQueueBuilder = new OfflineQueueBuilder();
            foreach (QueueBucket bucket in session.Queue.GetBuckets())
            {
                offlineQueueBuilder.Add(CreateGroup(bucket, lang, translations));
            }

            // Empty groups are dropped only after all buckets are added, so group order among the
            // remaining ones stays as the queue returned it.
            offlineQueueBuilder.RemoveAll((OfflineQueueItemGroup g) => g.Items.Count == 0);
            return offlineQueueBuilder.Build();
        }

        /// <summary>
        /// Removes the queue item with the specified identifier from the queue bucket with the given group identifier.
        /// If no matching group or item is found no changes are made.
        /// </summary>
        /// <param name="groupId">Identifier of the queue bucket (group) to modify.</param>
        /// <param name="itemId">Identifier of the queue item to remove.</param>
        public static void RemoveQueueItem(this RuntimeSession session, string groupId, string itemId)
        {
            // An unknown group id is a silent no-op; whether an unknown item id is ignored depends
            // on RemoveTask.
            session.Queue.GetBuckets().FirstOrNone((QueueBucket b) => b.Identifier == groupId).IfSome(delegate (QueueBucket b)
                {
                    b.RemoveTask(itemId);
                });
        }

        /// <summary>
        /// Resets the queue item with the specified identifier in the bucket identified by <paramref name="groupId"/>.
        /// </summary>
        /// <param name="groupId">Identifier of the queue bucket (group) containing the item.</param>
        /// <param name="itemId">Identifier of the queue item to reset.</param>
        public static async ValueTask ResetQueueItem(this RuntimeSession session, string groupId, string itemId)
        {
            // As with removal, a missing bucket means nothing is reset and the returned task
            // completes without error.
            if (session.Queue.GetBuckets().FirstOrNone((QueueBucket q) => q.Identifier == groupId).TryGetValue(out var bucket))
            {
                await bucket.ResetTask(itemId);
            }
        }

        /// <summary>
        /// Retrieves the queue bucket with the specified identifier from the session.
        /// </summary>
        /// <param name="groupId">The identifier of the queue bucket to find.</param>
        /// <returns>The session's <c>QueueBucket</c> whose <c>Identifier</c> equals <paramref name="groupId"/>, or none if no such bucket exists.</returns>
        public static IMaybe<QueueBucket> GetQueueBucket(this RuntimeSession session, string groupId)
        {
            // Unlike the other lookups this calls Equals on the bucket identifier, so a bucket
            // with a null Identifier would throw here.
            return session.Queue.GetBuckets().FirstOrNone((QueueBucket b) => b.Identifier.Equals(groupId));
        }

        /// <summary>
        /// Removes queue buckets that have been last modified before one day ago and have no pending items.
        /// </summary>
        public static void RemoveOldQueueGroups(this RuntimeSession session)
        {
            // This uses local time, so LastModified must be stored in local time too, or the
            // cutoff shifts by the UTC offset. Buckets that still have pending items are kept
            // whatever their age.
            DateTime oneDayAgo = DateTime.Now.Subtract(TimeSpan.FromDays(1.0));
            session.Queue.RemoveAll((QueueBucket b) => b.LastModified < oneDayAgo && !b.HasPendingItems);
        }

        /// <summary>
        /// Returns the current set of pending actions from the session's offline queue.
        /// </summary>
        /// <returns>A collection of pending workflow actions representing the session's queue buckets.</returns>
        [Obsolete("We should use the new immutable OfflineQueue instead.")]
        public static IReadOnlyCollection<IPendingWorkflowAction> PendingActions(this RuntimeSession session)
        {
            return session.Queue.GetBuckets();
        }

        public static ValueTask<Job> GetActiveJob(this RuntimeSession session, Guid executionIdentity)
        {
            return session.Jobs.GetActiveJob(executionIdentity);
        }

        public static ValueTask<Job> GetRunningJob(this RuntimeSession session, Guid executionIdentity)
        {
            // Despite the name this resumes the job, not only looks it up, so calling it can have
            // side effects.
            return session.Jobs.ResumeJob(executionIdentity);
        }

        /// <summary>
        /// Determines whether a running job exists for the given execution identity.
        /// </summary>
        /// <returns><c>true</c> if a job with the specified execution identity is running; otherwise, <c>false</c>.</returns>
        public static bool HasRunningJob(this RuntimeSession session, Guid executionIdentity)
        {
            return session.Jobs.HasJob(executionIdentity);
        }

        /// <summary>
        /// Gets the identifier of a locally started job associated with the given workflow.
        /// </summary>
        /// <returns>The identifier of the locally started job for the specified workflow, or <c>null</c> if no such job exists.</returns>
        public static Guid? GetRunningJobIdByWorkflowId(this RuntimeSession session, Guid workflowId)
        {
            // The out value is returned only when the lookup succeeds; otherwise the caller gets
            // null rather than Guid.Empty.
            if (session.Jobs.HasLocallyStartedJob(workflowId, out var executionIdentity))
            {
                return executionIdentity;
            }

            return null;
        }

        /// <summary>
        /// Gets the identifier of the picked-up job associated with the specified handover identifier.
        /// </summary>
        /// <param name="session">The runtime session that contains picked-up job tracking information.</param>
        /// <param name="handoverId">The handover identifier that references a picked-up job.</param>
        /// <returns>The execution identifier of the picked-up job linked to the handover, or <c>null</c> if no such job exists.</returns>
        public static Guid? GetRunningJobIdByHandoverId(this RuntimeSession session, Guid handoverId)
        {
            if (session.Jobs.HasPickedUpJob(handoverId, out var executionIdentity))
            {
                return executionIdentity;
            }

            return null;
        }

        /// <summary>
        /// Determines whether a locally started job exists for the specified workflow identity.
        /// </summary>
        /// <returns>`true` if a running locally started job exists for the given workflow identity; `false` otherwise.</returns>
        public static bool HasRunningLocallyStartedJob(this RuntimeSession session, Guid workflowIdentity)
        {
            return session.Jobs.HasLocallyStartedJob(workflowIdentity);
        }

        /// <summary>
        /// This resumes only when a locally started job is recorded and its execution state is
        /// still in storage. A record without stored state is cleared, and a fresh execution is
        /// started.
        /// </summary>
        public static async Task<Job> StartOrResumeLocalJob(this RuntimeSession session, Guid workflowIdentity)
        {
            if (session.IsOfflineCapable)
            {
                // The suitcase check runs before resume as well, so a paused offline job cannot be
                // resumed once its offline data is gone.
                ThrowIfNotAllSuitcasesCanBeResolved(session, workflowIdentity);
            }

            if (session.Jobs.HasLocallyStartedJob(workflowIdentity, out var executionIdentity) && session.StorageManager.ContainsExecutionState(executionIdentity))
            {
                return await session.Jobs.ResumeLocallyStartedJob(workflowIdentity);
            }

            // A non-empty id here means a job record exists but its stored state is missing, so
            // the stale record is removed before starting again.
            if (executionIdentity != Guid.Empty)
            {
                session.Jobs.ClearLocallyStartedJob(workflowIdentity);
            }

            // Input trinkets are taken from any start data the job store holds for this workflow;
            // null starts the workflow without input.
            ITrinketSpace trinketSpace = session.Jobs.GetStartTrinketsOrNull(workflowIdentity);
            Prepared.PreparedExecution preparedExecution = await session.PrepareLocalExecution(workflowIdentity, trinketSpace);
            return session.Jobs.StartLocal(preparedExecution.Execution, preparedExecution.ProcessIdentity, preparedExecution.Title, preparedExecution.Icon);
        }

        private static void ThrowIfNotAllSuitcasesCanBeResolved(RuntimeSession session, SharedWorkflowHeader header)
        {
            if (!session.CanResolveAllSuitcases(header.SuitcaseVersionIdentifiers))
            {
                throw new FlowClientUserMessageException(session.FlowSession.Translations.OfflineDataMissing);
            }
        }

        private static void ThrowIfNotAllSuitcasesCanBeResolved(RuntimeSession session, Guid workflowIdentity)
        {
            // A workflow without a shared header is not checked and is allowed to start.
            if (session.SharedWorkflowHeaders.FirstOrDefault((SharedWorkflowHeader wi) => wi.Identity == workflowIdentity) is SharedWorkflowHeader header)
            {
                ThrowIfNotAllSuitcasesCanBeResolved(session, header);
            }
        }

        public static Task<Job> StartLocalJob(this RuntimeSession session, Guid workflowIdentity)
        {
            return session.StartLocalJob(workflowIdentity, null);
        }

        /// <summary>
        /// Starts a local execution for the specified workflow.
        /// </summary>
        /// <remarks>
        /// If the session is offline capable, verifies all suitcase versions referenced by the workflow are available before starting.
        /// Also clears any previously stored locally-started job for that workflow.
        /// </remarks>
        /// <param name="workflowIdentity">The identifier of the workflow to start locally.</param>
        /// <param name="input">Optional trinket space providing input data for the workflow start; may be null.</param>
        /// <returns>The started Job representing the local execution.</returns>
        public static async Task<Job> StartLocalJob(this RuntimeSession session, Guid workflowIdentity, ITrinketSpace input)
        {
            if (session.IsOfflineCapable)
            {
                ThrowIfNotAllSuitcasesCanBeResolved(session, workflowIdentity);
            }

            // Any existing locally started job is dropped, so this always begins a new execution
            // instead of resuming.
            session.ClearLocallyStartedJob(workflowIdentity);
            Prepared.PreparedExecution preparedExecution = await session.PrepareLocalExecution(workflowIdentity, input);
            return session.Jobs.StartLocal(preparedExecution.Execution, preparedExecution.ProcessIdentity, preparedExecution.Title, preparedExecution.Icon);
        }

        public static void ClearLocallyStartedJob(this RuntimeSession session, Guid workflowIdentity)
        {
            if (session.Jobs.HasLocallyStartedJob(workflowIdentity))
            {
                session.Jobs.ClearLocallyStartedJob(workflowIdentity);
            }
        }

        /// <summary>
        /// Determines whether a running job exists for the specified workflow and seed key.
        /// </summary>
        /// <param name="workflowIdentity">The identity of the workflow.</param>
        /// <param name="seedKey">The seed key associated with the job.</param>
        /// <returns>`true` if a running job started from the given workflow and seed exists, `false` otherwise.</returns>
        public static bool HasRunningSeededJob(this RuntimeSession session, Guid workflowIdentity, string seedKey)
        {
            return session.Jobs.HasStartedFromSeed(workflowIdentity, seedKey);
        }

        public static async Task<Job> TakeOrResumeSeededJob(this RuntimeSession session, Guid workflowIdentity, string seedKey)
        {
            // Locally received seeds are looked up first; the menu's resumable seed is the
            // fallback. If neither is found, the user is told the execution was removed or
            // archived.
            ExecutionSeed seed = session.ExecutionSeeds.GetOrNull(ReceivedJobKey.FromSeedKey(workflowIdentity, seedKey));
            if (seed == null)
            {
                ResumableSeedWorkflow sharedWorkflowSeed = session.Menus.FindResumableSeedWorkflowOrNull(workflowIdentity, seedKey);
                seed = sharedWorkflowSeed?.ExecutionSeed;
            }

            if (seed == null)
            {
                throw new FlowClientUserMessageException(session.FlowSession.Translations.ExecutionRemovedOrArchived);
            }

            // Seeded jobs always require their suitcases, even when the session is not offline
            // capable, unlike local starts.
            if (!session.CanResolveAllSuitcases(seed.WorkflowHeader.SuitcaseVersionIdentifiers))
            {
                throw new FlowClientUserMessageException(session.FlowSession.Translations.OfflineDataMissing);
            }

            // Resume needs both the seed record and its stored execution state; otherwise the seed
            // is prepared and started again.
            if (session.Jobs.HasStartedFromSeed(workflowIdentity, seedKey, out var executionId) && session.StorageManager.ContainsExecutionState(executionId))
            {
                return await session.Jobs.ResumeSeededJob(seedKey);
            }

            Prepared.PreparedSeededExecution p = await session.PrepareSeededExecution(workflowIdentity, seedKey);
            return session.Jobs.StartFromSeed(p.Execution, p.Seed, p.ProcessIdentity, p.Title, p.Icon);
        }

        internal static bool IsHandoverConsumed(this RuntimeSession session, Guid handoverIdentity)
        {
            return session.Jobs.IsConsumed(ReceivedJobKey.FromHandoverIdentity(handoverIdentity));
        }

        internal static bool IsSeedConsumed(this RuntimeSession session, Guid workflowId, string seedKey)
        {
            return session.Jobs.IsConsumed(ReceivedJobKey.FromSeedKey(workflowId, seedKey));
        }

        public static bool HasPickedUpJob(this RuntimeSession session, Guid handoverIdentity)
        {
            return session.Jobs.HasPickedUpJob(handoverIdentity);
        }

        public static async Task<Job> PickUpOrResumeHandedOverJob(this RuntimeSession session, Guid handoverIdentity)
        {
            // Same resume rule as seeds: without stored execution state the handover is prepared
            // again from the server data.
            if (session.Jobs.HasPickedUpJob(handoverIdentity, out var executionIdentity) && session.StorageManager.ContainsExecutionState(executionIdentity))
            {
                return await session.Jobs.ResumePickedUpJob(handoverIdentity);
            }

            Prepared.PreparedPickedUpExecution p = await session.PrepareHandedOverExecution(handoverIdentity);
            return session.Jobs.StartFromHandover(p.Execution, p.ExecutionInfo, p.Title, p.Icon);
        }

        /// <summary>
        /// Determines whether any paused offline jobs reference the given suitcase version.
        /// </summary>
        /// <param name="suitcaseVersionIdentifier">The identifier of the suitcase version to check for in paused offline jobs.</param>
        /// <returns>`true` if one or more paused offline jobs contain the specified suitcase version, `false` otherwise.</returns>
        public static bool HasPausedOfflineJobs(this RuntimeSession session, Guid suitcaseVersionIdentifier)
        {
            return session.Jobs.HasPausedOfflineJobs(suitcaseVersionIdentifier);
        }

        /// <summary>
        /// Checks whether the session's queue contains any handover queue items with a status other than Done.
        /// </summary>
        /// <returns>`true` if there is at least one `HandoverQueueItem` whose `Status` is not Done, `false` otherwise.</returns>
        public static bool HasPendingOfflineTransactions(this RuntimeSession session)
        {
            // Only handover items are counted; other kinds of queue item never make this true.
            return session.Queue.OfType<HandoverQueueItem>().Any((HandoverQueueItem ho) => ho.Status != PendingWorkflowActionPartStatus.Done);
        }

        /// <summary>
        /// Returns the set of suitcase identifiers currently used by running jobs in the session.
        /// </summary>
        /// <returns>Suitcase identifiers used by the session's running jobs; empty if there are no running jobs.</returns>
        public static IEnumerable<Guid> SuitcaseIdsInUse(this RuntimeSession session)
        {
            // Ids are not deduplicated, so a suitcase shared by several running jobs appears more
            // than once.
            return session.Jobs.RunningJobs.SelectMany((RunningJob j) => j.SuitcaseVersionIdentifiers);
        }

        /// <summary>
        /// Determines whether the server supports offline help requests.
        /// </summary>
        /// <returns>`true` if the server supports offline help requests, `false` otherwise.</returns>
        public static bool SupportsOfflineHelpRequests(this RuntimeSession session)
        {
            return ServerCompatibility.SupportsOfflineHelpRequests(session.FlowSession);
        }

        /// <summary>
        /// Changes the user's language and executes a continuation action, then attempts to persist the user's language preference.
        /// </summary>
        /// <remarks>
        /// The continuation action is executed in the background; if it completes successfully, the user's selected language is stored in the user options. Errors thrown by the continuation action or while storing the options are caught and ignored.
        /// </remarks>
        /// <param name="languageCode">The new user language code (for example, "en" or "fr").</param>
        /// <param name="continuationAction">A callback that is invoked after the language change and must return a ValueTask to be awaited before persisting the language preference.</param>
        public static void ChangeUserLanguageCode(this RuntimeSession session, string languageCode, Func<ValueTask> continuationAction)
        {
            // The language changes in the session at once. The callback and the saving of the
            // preference run afterwards without being awaited.
            session.FlowSession.ChangeUserLanguageCode(languageCode);
            Task.Run(async () =>
            {
                try
                {
                    // If the continuation throws, the preference is not saved. Every exception is
                    // swallowed, so the caller never learns of either failure.
                    await continuationAction().AsTask();
                    await session.SetUserOptions(new SharedUserOptions
                    {
                        LanguageCode = languageCode
                    });
                }
                catch
                {
                }
            });
        }
    }
}
