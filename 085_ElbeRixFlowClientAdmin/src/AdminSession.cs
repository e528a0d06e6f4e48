/*
 * Bundles the admin sub-sessions built on one flow session so they all report through one shared
 * ExceptionHandlerServerBusState. The full constructor builds each sub-session in dependency
 * order. GetWorkflowSubscriptionSession creates and caches one subscription session per server
 * address on demand. BypassServer swaps the bus state held here, which is read when later
 * subscription sessions are created.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Admin.Interfaces;

namespace ElbeRix.Flow.Client.Admin
{
    public class AdminSession : IAdminSession
    {
        public AdminSession(IFlowSession session) {
            // Created first because every sub-session below receives this same instance.
            this.ServerBusState = new ExceptionHandlerServerBusState();
            this.MenuConfigurationSession = new MenuConfigurationSession(session, ServerBusState);
            this.WorkflowAdminSession = new WorkflowAdminSession(session, ServerBusState);
            // Must come after the WorkflowAdminSession assignment, since that property is passed
            // in and would otherwise still be null.
            this.ApplicationPackageConfigurationSession = new ApplicationPackageConfigurationSession(session, ServerBusState, WorkflowAdminSession);
            this.EnvironmentConfigurationSession = new EnvironmentConfigurationSession(session, ServerBusState);
            this.BasicAdminSession = new BasicAdminSession(session, ServerBusState);

            // Uses the client's default remote channel, unlike the per-address channels opened in
            // GetWorkflowSubscriptionSession.
            this.LocalSubscriptionSession = new WorkflowSubscriptionSession(session.FlowClient.CreateRemoteChannel(), session, ServerBusState);
            this.MonitoringSession = new MonitoringSession(session, ServerBusState);
            this.BrandingSession = new BrandingSession(session, ServerBusState);

            this.FlowSession = session;
        }

        /// <summary>
        /// Sets only these three sessions; FlowSession, ServerBusState and the rest stay null, so a
        /// cache miss in GetWorkflowSubscriptionSession would fail on an instance built this way.
        /// </summary>
        public AdminSession(IBasicAdminSession basicAdminSession, IApplicationPackageConfigurationSession applicationPackageConfiguration, IWorkflowAdminSession workflowAdminSession) {
            this.BasicAdminSession = basicAdminSession;
            this.ApplicationPackageConfigurationSession = applicationPackageConfiguration;
            this.WorkflowAdminSession = workflowAdminSession;
        }


        public IFlowSession FlowSession { get; }

        public ExceptionHandlerServerBusState ServerBusState { get; private set; }

        public virtual IWorkflowAdminSession WorkflowAdminSession { get; }

        public IWorkflowSubscriptionSession LocalSubscriptionSession { get; }

        public IBasicAdminSession BasicAdminSession { get; }

        public IMenuConfigurationSession MenuConfigurationSession { get; }

        public IApplicationPackageConfigurationSession ApplicationPackageConfigurationSession { get; }

        public EnvironmentConfigurationSession EnvironmentConfigurationSession { get; }

        public MonitoringSession MonitoringSession { get; }

        public BrandingSession BrandingSession { get; }

        /// <summary>
        /// Subscription sessions keyed by server address; nothing here ever removes an entry.
        /// </summary>
        private readonly Dictionary<string, WorkflowSubscriptionSession> subscriptionSessions = new Dictionary<string, WorkflowSubscriptionSession>();

        public IWorkflowSubscriptionSession GetWorkflowSubscriptionSession(string serverAddress) {
            // Repeated calls with the same address return the same instance, so a second call for
            // one address opens no new channel; a null address throws from the dictionary lookup.
            if (subscriptionSessions.TryGetValue(serverAddress, out WorkflowSubscriptionSession session))
                return session;

            var newSession = new WorkflowSubscriptionSession(FlowSession.FlowClient.ClientContext.ChannelProvider.CreateRemoteChannel(serverAddress, false), FlowSession, ServerBusState);
            subscriptionSessions[serverAddress] = newSession;
            return newSession;
        }

        /// <summary>
        /// Replaces only the reference held here: sub-sessions built earlier keep the instance they
        /// were given, while subscription sessions created afterwards get the new one.
        /// </summary>
        public void BypassServer(ExceptionHandlerServerBusState serverBusState) {
            this.ServerBusState = serverBusState;
        }
    }
}
