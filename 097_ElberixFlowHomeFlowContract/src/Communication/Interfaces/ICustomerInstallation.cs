/*
 * Service contract for reporting installation details of the server, portal, second portal and web
 * client components. Each operation takes its own request type and returns its own response type
 * wrapped in FlowHomeResponse, so the four can change independently.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    public interface ICustomerInstallation
    {
        FlowHomeResponse<FlowHomeUpdateServerInstallationInfoResponse> UpdateServerInstallationInfo(FlowHomeUpdateServerInstallationInfoRequest updateServerInstallationInfoRequest);
        FlowHomeResponse<FlowHomeUpdatePortalInstallationInfoResponse> UpdatePortalInstallationInfo(FlowHomeUpdatePortalInstallationInfoRequest updatePortalInstallationInfoRequest);
        FlowHomeResponse<FlowHomeUpdatePortal2InstallationInfoResponse> UpdatePortal2InstallationInfo(FlowHomeUpdatePortal2InstallationInfoRequest updatePortalInstallationInfoRequest);
        FlowHomeResponse<FlowHomeUpdateWebClientInstallationInfoResponse> UpdateWebClientInstallationInfo(FlowHomeUpdateWebClientInstallationInfoRequest updateWebClientInstallationInfoRequest);
    }
}
