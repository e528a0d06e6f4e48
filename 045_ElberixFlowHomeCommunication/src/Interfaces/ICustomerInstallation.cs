/*
 * Declares calls that report installation info for the server, portal, second portal and web
 * client. Each call takes its own request type and returns its own response type.
 */
using ElbeRix.Flow.Home.Communication.DC.CustomerInstallation;

namespace Elberix.Flow.Home.Communication.Interfaces
{
    public interface ICustomerInstallation
    {
        /// <summary>
        /// The response can carry a failure as a value, so check IsSuccess before reading Result,
        /// which holds its default when the call failed.
        /// </summary>
        FlowHomeResponse<FlowHomeUpdateServerInstallationInfoResponse> UpdateServerInstallationInfo(FlowHomeUpdateServerInstallationInfoRequest updateServerInstallationInfoRequest);

        FlowHomeResponse<FlowHomeUpdatePortalInstallationInfoResponse> UpdatePortalInstallationInfo(FlowHomeUpdatePortalInstallationInfoRequest updatePortalInstallationInfoRequest);

        FlowHomeResponse<FlowHomeUpdatePortal2InstallationInfoResponse> UpdatePortal2InstallationInfo(FlowHomeUpdatePortal2InstallationInfoRequest updatePortalInstallationInfoRequest);

        FlowHomeResponse<FlowHomeUpdateWebClientInstallationInfoResponse> UpdateWebClientInstallationInfo(FlowHomeUpdateWebClientInstallationInfoRequest updateWebClientInstallationInfoRequest);
    }
}
