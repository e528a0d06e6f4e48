/*
 * Declares what an administration session exposes: one session object per administrative area
 * (application packages, branding, environment, flows, menus, monitoring, workflows, local
 * subscriptions), the current server bus state, a method that takes a bus state value, and a way
 * to get a workflow subscription session for a given server address.
 */
using ElbeRix.Flow.Client.Admin.Interfaces;

namespace ElbeRix.Flow.Client.Admin
{
    public interface IAdminSession
    {
        #region Properties

        IApplicationPackageConfigurationSession ApplicationPackageConfigurationSession { get; }

        IBasicAdminSession BasicAdminSession { get; }

        BrandingSession BrandingSession { get; }

        EnvironmentConfigurationSession EnvironmentConfigurationSession { get; }

        IFlowSession FlowSession { get; }

        IWorkflowSubscriptionSession LocalSubscriptionSession { get; }

        IMenuConfigurationSession MenuConfigurationSession { get; }

        MonitoringSession MonitoringSession { get; }

        ExceptionHandlerServerBusState ServerBusState { get; }

        IWorkflowAdminSession WorkflowAdminSession { get; }

        #endregion

        #region Methods

        void BypassServer(ExceptionHandlerServerBusState serverBusState);

        IWorkflowSubscriptionSession GetWorkflowSubscriptionSession(string serverAddress);

        #endregion
    }
}
