/*
 * Sends installation-info updates for four kinds of installation to the remote service given by
 * the address passed to the constructor. Each method hands its typed request to the inherited Post
 * helper and returns the typed response it gets back. The operation name passed to Post is the
 * method's own name, taken with nameof.
 */
namespace ElbeRix.Flow.Home.Client.CustomerInstallation
{
    using Microsoft.Extensions.Logging;
    using Elberix.FlowHome.Flow.Contract.Communication;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;
    using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;

    public class FlowHomeRemoteCustomerInstallation : FlowHomeRemoteBase, ICustomerInstallation
    {
        /// <summary>
        /// Address and logger go straight to the base class; this class keeps no state of its own.
        /// </summary>
        public FlowHomeRemoteCustomerInstallation(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger) { }

        public FlowHomeResponse<FlowHomeUpdateServerInstallationInfoResponse> UpdateServerInstallationInfo(FlowHomeUpdateServerInstallationInfoRequest updateServerInstallationInfoRequest)
        {
            // nameof keeps the operation string in step with the method name, so renaming the
            // method also changes what is sent as the operation.
            return Post<FlowHomeUpdateServerInstallationInfoResponse>(nameof(UpdateServerInstallationInfo), updateServerInstallationInfoRequest);
        }

        public FlowHomeResponse<FlowHomeUpdatePortalInstallationInfoResponse> UpdatePortalInstallationInfo(FlowHomeUpdatePortalInstallationInfoRequest updatePortalInstallationInfoRequest)
        {
            return Post<FlowHomeUpdatePortalInstallationInfoResponse>(nameof(UpdatePortalInstallationInfo), updatePortalInstallationInfoRequest);
        }

        public FlowHomeResponse<FlowHomeUpdatePortal2InstallationInfoResponse> UpdatePortal2InstallationInfo(FlowHomeUpdatePortal2InstallationInfoRequest updatePortal2InstallationInfoRequest)
        {
            return Post<FlowHomeUpdatePortal2InstallationInfoResponse>(nameof(UpdatePortal2InstallationInfo), updatePortal2InstallationInfoRequest);
        }

        public FlowHomeResponse<FlowHomeUpdateWebClientInstallationInfoResponse> UpdateWebClientInstallationInfo(FlowHomeUpdateWebClientInstallationInfoRequest updateWebClientInstallationInfoRequest)
        {
            return Post<FlowHomeUpdateWebClientInstallationInfoResponse>(nameof(UpdateWebClientInstallationInfo), updateWebClientInstallationInfoRequest);
        }
    }
}
