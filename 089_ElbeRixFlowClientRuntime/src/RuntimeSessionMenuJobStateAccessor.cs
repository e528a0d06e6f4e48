/*
 * Answers menu questions about job state by delegating to the runtime session's job tracking.
 * Handovers are looked up by handover identity, seeds by workflow identity and seed key, and
 * workflows by whether a locally started job exists.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Menu;

namespace ElbeRix.Flow.Client.Runtime
{
    public class RuntimeSessionMenuJobStateAccessor : IMenuJobStateAccessor
    {
        public RuntimeSession Session { get; private set; }

        public RuntimeSessionMenuJobStateAccessor(RuntimeSession session)
        {
            Session = session;
        }

        /// <summary>
        /// Completed means the received job key built from the handover identity is marked consumed
        /// in the session's jobs.
        /// </summary>
        public bool IsExecutionCompleted(Guid handoverIdentity)
        {
            return Session.IsHandoverConsumed(handoverIdentity);
        }

        public bool IsExecutionCompleted(Guid workflowId, string seedKey)
        {
            return Session.IsSeedConsumed(workflowId, seedKey);
        }

        public bool IsExecutionRunning(Guid handoverIdentity, out Guid executionIdentity)
        {
            return Session.Jobs.HasPickedUpJob(handoverIdentity, out executionIdentity);
        }

        public bool IsExecutionRunning(Guid workflowId, string seedKey, out Guid executionIdentity)
        {
            return Session.Jobs.HasStartedFromSeed(workflowId, seedKey, out executionIdentity);
        }

        public bool IsWorkflowRunning(Guid workflowId)
        {
            return Session.HasRunningLocallyStartedJob(workflowId);
        }
    }
}
