/*
 * Exposes a RuntimeSession to the execution engine as its job environment, context factory and
 * watcher. Nearly every member forwards to the session: context creation, unique identities, the
 * main workflow supplier and handovers. Watched objects report changes through BecameDirty, which
 * marks the whole session dirty. The handover methods first narrow the offline flag to the
 * client's offline capability.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Runtime
{
    public class RuntimeSessionJobEnvironment : IJobEnvironment, ICanCreateExecutionContexts, IWatcher
    {
        private readonly RuntimeSession session;

        public RuntimeSessionJobEnvironment(RuntimeSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Any change in any watched object is reported as a change of the session itself; the
        /// watchable argument is not consulted.
        /// </summary>
        public void BecameDirty(WatchableBase watchable)
        {
            session.BecomeDirty();
        }

        /// <summary>
        /// The session itself serves as the parallel track dispatcher.
        /// </summary>
        public IParallelTrackDispatcher ParallelTrackDispatcher => session;

        public Translations Translations => session.FlowSession.Translations;

        public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause)
        {
            return session.CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, applicationPackageId, preventUserGoBack, preventUserToPause);
        }

        public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause)
        {
            return session.CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, preventUserGoBack, preventUserToPause);
        }

        public async Task HandoverJob(DeliverableWorkflowExecution execution, string title, string icon, bool fromOfflineSwimlane, bool alreadyStarted)
        {
            // Offline is true only when the call comes from an offline swimlane and the client
            // context is offline capable; for example, a call from an offline swimlane on a client
            // that is not offline capable is handed over as online.
            bool offline = fromOfflineSwimlane && session.FlowSession.FlowClient.ClientContext.IsOfflineCapable;
            await session.HandoverJob(execution, title, icon, offline, alreadyStarted);
        }

        public async Task FinishHandover(Guid handoverIdentity, string title, string icon, bool fromOfflineSwimlane)
        {
            bool offline = fromOfflineSwimlane && session.FlowSession.FlowClient.ClientContext.IsOfflineCapable;
            await session.FinishHandover(handoverIdentity, title, icon, offline);
        }

        public Guid CreateUniqueExecutionIdentity()
        {
            return session.CreateUniqueExecutionIdentity();
        }

        public IWorkflowSupplier MainWorkflowSupplier => session.SessionContext.WorkflowSupplier;
    }
}
