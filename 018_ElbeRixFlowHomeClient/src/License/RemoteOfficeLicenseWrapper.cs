/*
 * Same pattern as RemoteLicenseWrapper, for office user licenses on one remote address. Three
 * methods return license data. Each runs its remote call through
 * LicenseClientHelper.CallRemoteLicense with a fixed error prefix, so failures and exceptions come
 * back as error text in a LicenseDownloadResult. The list, add, remove and update methods pass the
 * remote response straight back with no exception handling. A last method returns a string built
 * by the remote client for a download request.
 */
namespace ElbeRix.Flow.Home.Client.License
{
    using Microsoft.Extensions.Logging;
    using Elberix.FlowHome.Flow.Contract.Communication;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office;

    public class RemoteOfficeLicenseWrapper
    {
        private FlowHomeRemoteOfficeLicense FlowHomeRemoteOfficeLicense { get; }
        /// <summary>
        /// The logger is stored and also given to the helper and the remote client, which use it to
        /// log.
        /// </summary>
        private ILogger Logger { get; }
        private LicenseClientHelper LicenseClientHelper { get; }

        public RemoteOfficeLicenseWrapper(string flowHomeAddress, ILogger logger)
        {
            this.Logger = logger;
            this.LicenseClientHelper = new LicenseClientHelper(this.Logger);
            // The remote client is built once per wrapper and used by every method of that
            // instance.
            this.FlowHomeRemoteOfficeLicense = new FlowHomeRemoteOfficeLicense(flowHomeAddress, logger);
        }

        public LicenseDownloadResult CreateOfficeUserLicenseData(FlowHomeCreateOfficeUserLicenseRequest createOfficeUserLicenseRequest)
        {
            // The result holds the new signed license data, or "Create office user license error -
            // " followed by the failure or exception text.
            return this.LicenseClientHelper.CallRemoteLicense("Create office user license error - ", () => this.FlowHomeRemoteOfficeLicense.CreateOfficeUserLicenseData(createOfficeUserLicenseRequest));
        }

        public LicenseDownloadResult DownloadOfficeUserLicenseData(FlowHomeDownloadOfficeUserLicenseRequest downloadOfficeUserLicenseRequest)
        {
            // Each data method has its own prefix, so the logged error shows which operation
            // failed.
            return this.LicenseClientHelper.CallRemoteLicense("Download office user license error - ", () => this.FlowHomeRemoteOfficeLicense.DownloadOfficeUserLicenseData(downloadOfficeUserLicenseRequest));
        }

        public LicenseDownloadResult OfflineDownloadOfficeUserLicenseData(FlowHomeDownloadOfflineOfficeUserLicenseRequest downloadOfflineOfficeUserLicenseRequest)
        {
            // Same conversion as the other data methods, with an offline-specific prefix.
            return this.LicenseClientHelper.CallRemoteLicense("Offline download office user license error - ", () => this.FlowHomeRemoteOfficeLicense.OfflineDownloadOfficeUserLicenseData(downloadOfflineOfficeUserLicenseRequest));
        }

        public FlowHomeResponse<FlowHomeGetOfficeUserLicensesResponse> GetOfficeUserLicenses(FlowHomeGetOfficeUserLicensesRequest getOfficeUserLicensesRequest)
        {
            // This method and the next three catch nothing, so callers must handle both a failed
            // response and thrown exceptions.
            return this.FlowHomeRemoteOfficeLicense.GetOfficeUserLicenses(getOfficeUserLicensesRequest);
        }

        public FlowHomeResponse<FlowHomeAddOfficeUserLicenseResponse> AddOfficeUserLicense(FlowHomeAddOfficeUserLicenseRequest addOfficeUserLicenseRequest)
        {
            return this.FlowHomeRemoteOfficeLicense.AddOfficeUserLicense(addOfficeUserLicenseRequest);
        }

        public FlowHomeResponse<FlowHomeRemoveOfficeUserLicenseResponse> RemoveOfficeUserLicense(FlowHomeRemoveOfficeUserLicenseRequest removeOfficeUserLicenseRequest)
        {
            return this.FlowHomeRemoteOfficeLicense.RemoveOfficeUserLicense(removeOfficeUserLicenseRequest);
        }

        public FlowHomeResponse<FlowHomeUpdateOfficeUserLicenseResponse> UpdateOfficeUserLicense(FlowHomeUpdateOfficeUserLicenseRequest updateOfficeUserLicenseRequest)
        {
            return this.FlowHomeRemoteOfficeLicense.UpdateOfficeUserLicense(updateOfficeUserLicenseRequest);
        }

        public string GetFlowHomeDownloadOfficeUserLicenseRequestJson(FlowHomeDownloadOfficeUserLicenseRequest downloadOfficeUserLicenseRequest)
        {
            // The result is whatever string the remote client builds for this request, and no call
            // is made through the helper.
            return this.FlowHomeRemoteOfficeLicense.GetFlowHomeDownloadOfficeUserLicenseRequestJson(downloadOfficeUserLicenseRequest);
        }
    }
}
