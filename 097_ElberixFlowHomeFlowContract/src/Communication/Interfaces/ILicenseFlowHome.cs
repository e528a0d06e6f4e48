/*
 * Service contract for flow server licensing. It covers asking for demo license keys for
 * on-premise or Azure setups, asking to extend a demo, and creating demo or customer license data.
 * It also generates license data from existing signed files. Three operations return the same
 * FlowHomeLicenseResponse type inside FlowHomeResponse.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    public interface ILicenseFlowHome
    {
        FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskOnPremiseDemoFlowServerLicenseKey(FlowHomeAskOnPremiseDemoLicenseKeyRequest askDemoLicenseKeyRequest);
        FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskAzureDemoFlowServerLicenseKey(FlowHomeAskAzureDemoLicenseKeyRequest askAzureDemoLicenseKeyRequest);
        FlowHomeResponse<FlowHomeLicenseResponse> CreateDemoFlowServerLicenseData(FlowHomeCreateDemoLicenseRequest createDemoLicenseRequest);
        FlowHomeResponse<FlowHomeAskDemoLicenseExtensionResponse> AskDemoFlowServerLicenseExtension(FlowHomeAskDemoLicenseExtensionRequest askDemoLicenseExtensionRequest);
        FlowHomeResponse<FlowHomeLicenseResponse> CreateCustomerFlowServerLicenseData(FlowHomeCreateCustomerLicenseRequest createCustomerLicenseRequest);
        FlowHomeResponse<FlowHomeLicenseResponse> GenerateFlowServerLicenseData(FlowHomeGenerateLicenseRequest generateLicenseRequest);
    }
}
