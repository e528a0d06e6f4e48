using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// This interface is implemented by the runtime to provide the environment a job needs to query various resources
    /// and to communicate changes.
    /// </summary>
    public interface IJobEnvironment : ICanCreateExecutionContexts, IWatcher
    {
        /// <summary>
        /// Dispatcher for parallel tracks inside the job.
        /// </summary>
        IParallelTrackDispatcher ParallelTrackDispatcher { get; }
        Translations Translations { get; }
        /// <summary>
        /// Hands a running execution to another party; the flags record the offline lane and
        /// whether it had already started.
        /// </summary>
        Task HandoverJob(DeliverableWorkflowExecution execution, string title, string icon, bool fromOfflineLane, bool alreadyStarted);
        /// <summary>
        /// Completes a handover identified by its handover identity.
        /// </summary>
        Task FinishHandover(Guid handoverIdentity, string title, string icon, bool fromOfflineLane);
        IWorkflowSupplier MainWorkflowSupplier { get; }
    }
}
