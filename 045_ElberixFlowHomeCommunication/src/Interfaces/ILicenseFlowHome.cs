/*
 * Declares the server license operations: asking for demo keys, creating demo and customer license
 * data, extending a demo, and generating license data.
 */
using ElbeRix.Flow.Home.Communication.DC.License;
using ElbeRix.Flow.Home.Communication.DC.License.Flow;

namespace Elberix.Flow.Home.Communication.Interfaces
{
    public interface ILicenseFlowHome
    {
        /// <summary>
        /// The on-premise and Azure demo key requests use different request types but return the
        /// same FlowHomeAskDemoLicenseKeyResponse.
        /// </summary>
        FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskOnPremiseDemoFlowServerLicenseKey(FlowHomeAskOnPremiseDemoLicenseKeyRequest askDemoLicenseKeyRequest);

        FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskAzureDemoFlowServerLicenseKey(FlowHomeAskAzureDemoLicenseKeyRequest askAzureDemoLicenseKeyRequest);

        FlowHomeResponse<FlowHomeLicenseResponse> CreateDemoFlowServerLicenseData(FlowHomeCreateDemoLicenseRequest createDemoLicenseRequest);

        FlowHomeResponse<FlowHomeAskDemoLicenseExtensionResponse> AskDemoFlowServerLicenseExtension(FlowHomeAskDemoLicenseExtensionRequest askDemoLicenseExtensionRequest);

        /// <summary>
        /// The create and generate calls all return FlowHomeLicenseResponse, the same type the
        /// office license interface uses.
        /// </summary>
        FlowHomeResponse<FlowHomeLicenseResponse> CreateCustomerFlowServerLicenseData(FlowHomeCreateCustomerLicenseRequest createCustomerLicenseRequest);

        FlowHomeResponse<FlowHomeLicenseResponse> GenerateFlowServerLicenseData(FlowHomeGenerateLicenseRequest generateLicenseRequest);
    }
}
