/*
 * Declares three asynchronous calls that report installation info for the portal, the second
 * portal and the web client. Each returns a non-nullable bool response, takes no session and sits
 * outside IFlowServerGateway.
 */
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IComponentInstallationInfoServer
    {
        Task<FlowServerResponse<bool>> UpdatePortalInstallationInfo(SharedComponentInstallationUpdatePortalInfo updatePortalInfo);
        Task<FlowServerResponse<bool>> UpdatePortal2InstallationInfo(SharedComponentInstallationUpdatePortal2Info updatePortalInfo);
        Task<FlowServerResponse<bool>> UpdateWebClientInstallationInfo(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo);
    }
}
