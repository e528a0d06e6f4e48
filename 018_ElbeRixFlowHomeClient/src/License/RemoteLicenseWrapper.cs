/*
 * Pairs a remote license client for one address with LicenseClientHelper. The Ask methods return
 * the remote response unchanged. The Create and Generate methods run their call through
 * CallRemoteLicense, which turns success, failure or an exception into a LicenseDownloadResult
 * with the caller's error prefix. The logger goes to both the helper and the remote client.
 */
namespace ElbeRix.Flow.Home.Client.License
{
    using Microsoft.Extensions.Logging;
    using Elberix.FlowHome.Flow.Contract.Communication;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;

    public class RemoteLicenseWrapper
    {
        private FlowHomeRemoteLicense FlowHomeRemoteLicense { get; }
        private ILogger Logger { get; }
        private LicenseClientHelper LicenseClientHelper { get; }

        public RemoteLicenseWrapper(string flowHomeAddress, ILogger logger)
        {
            this.Logger = logger;
            // The helper gets the same logger, so errors it logs go to the caller's log.
            this.LicenseClientHelper = new LicenseClientHelper(this.Logger);
            this.FlowHomeRemoteLicense = new FlowHomeRemoteLicense(flowHomeAddress, logger);
        }

        /// <summary>
        /// There is no try/catch here, so an exception from the remote client reaches the caller,
        /// and a failed response is returned as is.
        /// </summary>
        public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskDemoFlowServerLicenseKey(FlowHomeAskOnPremiseDemoLicenseKeyRequest askDemoLicenseKeyRequest)
        {
            // explicit no automatic retry for security reasons, only users should be able to request demo licenses
            return this.FlowHomeRemoteLicense.AskOnPremiseDemoFlowServerLicenseKey(askDemoLicenseKeyRequest);
        }

        public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskAzureDemoFlowServerLicenseKey(FlowHomeAskAzureDemoLicenseKeyRequest askAzureDemoLicenseKeyRequest)
        {
            // explicit no automatic retry for security reasons, only users should be able to request demo licenses
            return this.FlowHomeRemoteLicense.AskAzureDemoFlowServerLicenseKey(askAzureDemoLicenseKeyRequest);
        }

        public FlowHomeResponse<FlowHomeAskDemoLicenseExtensionResponse> AskDemoServerLicenseExtension(FlowHomeAskDemoLicenseExtensionRequest askDemoLicenseExtensionRequest)
        {
            // explicit no automatic retry for security reasons, only users should be able to request demo licenses
            return this.FlowHomeRemoteLicense.AskDemoFlowServerLicenseExtension(askDemoLicenseExtensionRequest);
        }

        /// <summary>
        /// The lambda delays the remote call until the helper invokes it inside its try block, so
        /// exceptions from the call are caught there.
        /// </summary>
        public LicenseDownloadResult CreateDemoFlowServerLicenseData(string errorPrefix, FlowHomeCreateDemoLicenseRequest request)
        {
            return this.LicenseClientHelper.CallRemoteLicense(errorPrefix, () => this.FlowHomeRemoteLicense.CreateDemoFlowServerLicenseData(request));
        }

        /// <summary>
        /// The prefix comes from the caller, so each kind of request can have its own error text.
        /// </summary>
        public LicenseDownloadResult CreateCustomerFlowServerLicenseData(string errorPrefix, FlowHomeCreateCustomerLicenseRequest request)
        {
            return this.LicenseClientHelper.CallRemoteLicense(errorPrefix, () => this.FlowHomeRemoteLicense.CreateCustomerFlowServerLicenseData(request));
        }

        /// <summary>
        /// LicenseDownloader uses this for the regular download, passing its DOWNLOAD_ERROR prefix.
        /// </summary>
        public LicenseDownloadResult GenerateFlowServerLicenseData(string errorPrefix, FlowHomeGenerateLicenseRequest request)
        {
            return this.LicenseClientHelper.CallRemoteLicense(errorPrefix, () => this.FlowHomeRemoteLicense.GenerateFlowServerLicenseData(request));
        }
    }
}
