/*
 * Offers RuntimeSession extension methods that look up, start, resume and check jobs by delegating
 * to session.Jobs, the storage manager and the session's prepare methods. Every method except
 * PendingActions and GetActiveJob asserts in debug builds that the session is online or
 * reconnected. The start-or-resume methods share one path. A job recorded for the workflow, seed
 * or handover is resumed only if the storage manager still holds its execution state. Otherwise a
 * fresh execution is prepared on the session and registered with Jobs. Before a local or seeded
 * start, the suitcases named in the workflow header must all be resolvable, or a translated user
 * message is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Runtime.Prepared;

namespace ElbeRix.Flow.Client.Runtime
{
    public static class RuntimeSessionExtensions
    {
     // For shared:

        public static IEnumerable<IPendingWorkflowAction> PendingActions(this RuntimeSession session)
        {
            // Cast is lazy, so each bucket is converted while the result is enumerated. A bucket
            // that does not implement IPendingWorkflowAction raises InvalidCastException at that
            // point, not here.
            return session.Queue.Buckets.Cast<IPendingWorkflowAction>();
        }

        /// <summary>
        /// Carries no online assertion, so unlike the methods below it can also be called while
        /// offline.
        /// </summary>
        public static Job GetActiveJob(this RuntimeSession session, Guid executionIdentity)
        {
            return session.Jobs.GetActiveJob(executionIdentity);
        }

     // For online sessions:

        public static Job GetRunningJob(this RuntimeSession session, Guid executionIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.Jobs.ResumeJob(executionIdentity);
        }

        public static bool HasRunningJob(this RuntimeSession session, Guid executionIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.Jobs.HasJob(executionIdentity);
        }

        /// <summary>
        /// Keyed by workflow identity, not execution identity: it asks whether a locally started
        /// job is recorded for that workflow.
        /// </summary>
        public static bool HasRunningLocallyStartedJob(this RuntimeSession session, Guid workflowIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.Jobs.HasLocallyStartedJob(workflowIdentity);
        }

        public static Job StartOrResumeLocalJob(this RuntimeSession session, Guid workflowIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            // Only offline-capable sessions check suitcases here, and the check is skipped when no
            // shared header matches the workflow identity.
            if (session.IsOfflineCapable) ThrowIfNotAllSuitcasesCanBeResolved(session, workflowIdentity);
            Guid executionIdentity;
            // Both tests are needed. A record whose execution state is no longer in storage fails
            // the second test and leads to a new job, and if a non-empty identity came back, that
            // record is cleared first.
            if (session.Jobs.HasLocallyStartedJob(workflowIdentity, out executionIdentity) && session.StorageManager.ContainsExecutionState(executionIdentity))
                return session.Jobs.ResumeLocallyStartedJob(workflowIdentity); // The user didn't finish what he was doing last time. Resume.
            else
            {
                if (executionIdentity != Guid.Empty) session.Jobs.ClearLocallyStartedJob(workflowIdentity); // We know about a finished execution identity (due to a sync), so reuse the job.
                // See if the workflow requires any trinkets to explore:
                ITrinketSpace input = session.Jobs.GetStartTrinketsOrNull(workflowIdentity);
                // PrepareLocalExecution supplies the execution, process identity, title and icon
                // that StartLocal needs to register the job; the input may be null when the
                // workflow has no start trinkets.
                PreparedExecution preparedExecution = session.PrepareLocalExecution(workflowIdentity, input);
                return session.Jobs.StartLocal(preparedExecution.Execution, preparedExecution.ProcessIdentity, preparedExecution.Title, preparedExecution.Icon);
            }
        }

        /// <summary>
        /// Throws a FlowClientUserMessageException with the translated offline-data-missing text
        /// when any suitcase version listed in the header cannot be resolved by the session.
        /// </summary>
        private static void ThrowIfNotAllSuitcasesCanBeResolved(RuntimeSession session, SharedWorkflowHeader header)
        {
            if (!session.CanResolveAllSuitcases(header.SuitcaseVersionIdentifiers))
            {
                throw new FlowClientUserMessageException(session.FlowSession.Translations.OfflineDataMissing);
            }
        }

        private static void ThrowIfNotAllSuitcasesCanBeResolved(RuntimeSession session, Guid workflowIdentity)
        {
            SharedWorkflowHeader workflowHeader = session.SharedWorkflowHeaders.FirstOrDefault(wi => wi.Identity == workflowIdentity); // Can be null (in tests).
            if (workflowHeader != null) ThrowIfNotAllSuitcasesCanBeResolved(session, workflowHeader);
        }

        public static Job StartLocalJob(this RuntimeSession session, Guid workflowIdentity)
        {
            // Cannot create a job as an extension method of Workflow, because we need the execution identity to bind the job to a thread.
            return StartLocalJob(session, workflowIdentity, null); // "The input of a local start task can be a none-trinket".
        }

        /// <summary>
        /// Always starts a fresh job: unlike StartOrResumeLocalJob it never resumes, and any
        /// locally started record for the workflow is dropped before the new execution is prepared
        /// from the given input.
        /// </summary>
        public static Job StartLocalJob(this RuntimeSession session, Guid workflowIdentity, ITrinketSpace input)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            if (session.IsOfflineCapable) ThrowIfNotAllSuitcasesCanBeResolved(session, workflowIdentity);
            ClearLocallyStartedJob(session, workflowIdentity); // Cannot create a new record with this execution identity, but the user can start again now.
            PreparedExecution preparedExecution = session.PrepareLocalExecution(workflowIdentity, input);
            return session.Jobs.StartLocal(preparedExecution.Execution, preparedExecution.ProcessIdentity, preparedExecution.Title, preparedExecution.Icon);
        }

        /// <summary>
        /// Checks before clearing, so calling it for a workflow with no recorded local job does
        /// nothing.
        /// </summary>
        public static void ClearLocallyStartedJob(this RuntimeSession session, Guid workflowIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            if (session.Jobs.HasLocallyStartedJob(workflowIdentity)) session.Jobs.ClearLocallyStartedJob(workflowIdentity);
        }
        public static bool HasRunningSeededJob(this RuntimeSession session, Guid workflowIdentity, string seedKey)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.Jobs.HasStartedFromSeed(workflowIdentity, seedKey);
        }

        /// <summary>
        /// Looks up the seed by a key built from the workflow identity and seed key, and turns a
        /// missing seed into the translated removed-or-archived message. The suitcase check here
        /// runs whether or not the session is offline capable, and it comes before any resume.
        /// </summary>
        public static Job TakeOrResumeSeededJob(this RuntimeSession session, Guid workflowIdentity, string seedKey)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            ExecutionSeed executionSeed = session.ExecutionSeeds.GetOrNull(ReceivedJobKey.FromSeedKey(workflowIdentity, seedKey));
            if (executionSeed == null) throw new FlowClientUserMessageException(session.FlowSession.Translations.ExecutionRemovedOrArchived);
            if (!session.CanResolveAllSuitcases(executionSeed.WorkflowHeader.SuitcaseVersionIdentifiers)) throw new FlowClientUserMessageException(session.FlowSession.Translations.OfflineDataMissing);
            Guid executionIdentity;
            if (session.Jobs.HasStartedFromSeed(workflowIdentity, seedKey, out executionIdentity) && session.StorageManager.ContainsExecutionState(executionIdentity))
                return session.Jobs.ResumeSeededJob(seedKey); // The user didn't finish what he was doing last time. Resume.
            PreparedSeededExecution preparedExecution = session.PrepareSeededExecution(workflowIdentity, seedKey);
            return session.Jobs.StartFromSeed(preparedExecution.Execution, preparedExecution.Seed, preparedExecution.ProcessIdentity, preparedExecution.Title, preparedExecution.Icon);
        }

        /// <summary>
        /// Both IsConsumed overloads ask Jobs whether a received job is consumed; they differ only
        /// in building the ReceivedJobKey from a handed-over execution or from a seed.
        /// </summary>
        internal static bool IsConsumed(this RuntimeSession session, ExecutionInfo execution)
        {
            return session.Jobs.IsConsumed(ReceivedJobKey.FromHandedOver(execution));
        }

        internal static bool IsConsumed(this RuntimeSession session, ExecutionSeed seed)
        {
            return session.Jobs.IsConsumed(ReceivedJobKey.FromSeed(seed));
        }

        public static bool HasPickedUpJob(this RuntimeSession session, Guid handoverIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.Jobs.HasPickedUpJob(handoverIdentity);
        }

        /// <summary>
        /// Follows the same resume-if-state-stored rule as the local and seeded paths, keyed by
        /// handover identity, but does no suitcase check before preparing the handed-over
        /// execution.
        /// </summary>
        public static Job PickUpOrResumeHandedOverJob(this RuntimeSession session, Guid handoverIdentity)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            Guid executionIdentity;
            if (session.Jobs.HasPickedUpJob(handoverIdentity, out executionIdentity) && session.StorageManager.ContainsExecutionState(executionIdentity))
                return session.Jobs.ResumePickedUpJob(handoverIdentity); // The user didn't finish what he was doing last time. Resume.
            PreparedPickedUpExecution preparedExecution = session.PrepareHandedOverExecution(handoverIdentity);
            return session.Jobs.StartFromHandover(preparedExecution.Execution, preparedExecution.ExecutionInfo, preparedExecution.Title, preparedExecution.Icon);
        }

        public static bool HasPausedOfflineJobs(this RuntimeSession session, Guid suitcaseVersionIdentifier)
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.Jobs.HasPausedOfflineJobs(suitcaseVersionIdentifier);
        }
    }
}
