/*
 * Adapts a RuntimeSession to IJobEnvironment, so engine jobs reach the session through this
 * interface. Dirty notifications, parallel-track dispatch, translations, execution contexts,
 * handovers and identity creation are forwarded to the session or its FlowSession.
 */
using System;

using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Watchable;
using System.Diagnostics;

namespace ElbeRix.Flow.Client.Runtime
{
    class RuntimeSessionJobEnvironment : IJobEnvironment
    {
        private readonly RuntimeSession session;

        public RuntimeSessionJobEnvironment(RuntimeSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// The watchable argument is ignored; a change to any watched object marks the whole
        /// session dirty.
        /// </summary>
        public void BecameDirty(WatchableBase watchable)
        {
            session.BecomeDirty();
        }

        /// <summary>
        /// The session itself serves as the parallel track dispatcher.
        /// </summary>
        public IParallelTrackDispatcher ParallelTrackDispatcher { get { return session; } }
        public Translations Translations { get { return session.FlowSession.Translations; } }
        public IExecutionContext CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, Engine.IWorkflowSupplier workflowSupplier)
        {
            return session.CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier);
        }
        /// <summary>
        /// The offline swimlane flag survives only in offline-capable clients. fromOfflineSwimlane
        /// true with a client context that is not offline capable reaches the session as false, and
        /// false always stays false.
        /// </summary>
        public void HandoverJob(Engine.Runtime.DeliverableWorkflowExecution execution, string title, string icon, bool fromOfflineSwimlane, bool alreadyStarted)
        {
            bool isOfflineSwimlane = fromOfflineSwimlane && session.FlowSession.FlowClient.ClientContext.IsOfflineCapable; // In online sessions, fromOfflineSwimlane is used to branch to a system user.
            session.HandoverJob(execution, title, icon, isOfflineSwimlane, alreadyStarted);
        }
        public void FinishHandover(Guid handoverIdentity, string title, string icon, bool fromOfflineSwimlane)
        {
            bool isOfflineSwimlane = fromOfflineSwimlane && session.FlowSession.FlowClient.ClientContext.IsOfflineCapable; // In online sessions, fromOfflineSwimlane is used to branch to a system user.
            session.FinishHandover(handoverIdentity, title, icon, isOfflineSwimlane);
        }

        /// <summary>
        /// Asserts in debug builds that the session is online or reconnected before asking it for a
        /// new execution identity.
        /// </summary>
        public Guid CreateUniqueExecutionIdentity()
        {
            Debug.Assert(session.IsOnlineOrReconnected);
            return session.CreateUniqueExecutionIdentity();
        }

        public IWorkflowSupplier MainWorkflowSupplier
        {
            get { return session.SessionContext.WorkflowSupplier; }
        }
    }
}
