/*
 * Describes the environment a job runs in. It creates execution contexts and watches changes
 * through its base interfaces, and it offers a parallel-track dispatcher, translations and the
 * main workflow supplier.
 */
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Watchable;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IJobEnvironment : ICanCreateExecutionContexts, IWatcher
    {
        IParallelTrackDispatcher ParallelTrackDispatcher { get; }

        /// <summary>
        /// Global button label translations
        /// </summary>
        Translations Translations { get; }
        
        /// <summary>
        /// HandoverJob receives the execution itself, but FinishHandover receives only a handover
        /// Guid; both take a title, an icon and an offline-lane flag.
        /// </summary>
        void HandoverJob(DeliverableWorkflowExecution execution, string title, string icon, bool fromOfflineLane, bool alreadyStarted);
        void FinishHandover(System.Guid handoverIdentity, string title, string icon, bool fromOfflineLane);
        IWorkflowSupplier MainWorkflowSupplier { get; }
    }
}
