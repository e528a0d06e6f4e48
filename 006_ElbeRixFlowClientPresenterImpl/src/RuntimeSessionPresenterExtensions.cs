using ElbeRix.Flow.Client.Presenter.Impl.Home;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Queue2;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    /// <summary>
    /// The calls the presenter bridges make on the client runtime (089) in the form they make them.
    /// </summary>
    public static class RuntimeSessionPresenterExtensions
    {
        extension(RuntimeSession)
        {
            /// <summary>
            /// The runtime session of a freshly started Flow session.
            /// </summary>
            public static ValueTask<RuntimeSession> Create(IFlowSession session) => ValueTask.FromResult(new RuntimeSession((FlowSession)session));
        }

        /// <summary>
        /// Reloads menus and executions; the authentication resolver is not needed for that.
        /// </summary>
        public static Task ReloadMenusAndExecutions(this RuntimeSession session, TimeMeasurement measurement,
            IAuthenticationResolver authenticationResolver) => session.ReloadMenusAndExecutions(measurement);

        /// <summary>
        /// The header of the workflow a queued handover belongs to; other queued items name none.
        /// </summary>
        public static async Task<IMaybe<SharedWorkflowHeader>> TryGetWorkflowHeaderOfQueueItem(this RuntimeSession session,
            OfflineQueueItem queueItem, string groupId)
        {
            if (!session.GetQueueBucket(groupId).TryGetValue(out var bucket)
                || bucket.Parts.FirstOrDefault(p => p.Identifier == queueItem.Id) is not Runtime.Queue.HandoverQueueItem handover)
                return Actually.No<SharedWorkflowHeader>();
            var workflowIdentity = await handover.GetWorkflowIdentity(session);
            return session.SharedWorkflowHeaders.FirstOrNone(h => h.Identity == workflowIdentity);
        }

        public static BrandingPortableSession CreateBrandingThemeDownloader(this RuntimeSession session) =>
            new BrandingPortableSession(session.FlowSession);

        public static Task<bool> TryDownloadLogo(this BrandingPortableSession branding, Action<Stream> logoContentAction) =>
            branding.GetLogoContent(logoContentAction);

        /// <summary>
        /// Moves the job on; the walk logger is not passed on, the runtime's job logs no walk.
        /// </summary>
        public static Task<bool> MoveForward(this Job job, IJobListener listener, IWalkLogger walkLogger) =>
            listener == null ? job.MoveForward() : job.MoveForward(listener);
    }
}
