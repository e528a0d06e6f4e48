/*
 * Declares the office user license operations. Creating and downloading license data return the
 * shared FlowHomeLicenseResponse.
 */
using ElbeRix.Flow.Home.Communication.DC.License;
using ElbeRix.Flow.Home.Communication.DC.License.Office;

namespace Elberix.Flow.Home.Communication.Interfaces
{
    public interface IOfficeLicenseFlowHome
    {
        FlowHomeResponse<FlowHomeLicenseResponse> CreateOfficeUserLicenseData(FlowHomeCreateOfficeUserLicenseRequest createOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeLicenseResponse> DownloadOfficeUserLicenseData(FlowHomeDownloadOfficeUserLicenseRequest downloadOfficeUserLicenseRequest);
        /// <summary>
        /// Listing, adding, removing and updating each have their own request and response types,
        /// and each returns them or a FlowHomeFailure.
        /// </summary>
        FlowHomeResponse<FlowHomeGetOfficeUserLicensesResponse> GetOfficeUserLicenses(FlowHomeGetOfficeUserLicensesRequest getOfficeUserLicensesRequest);
        FlowHomeResponse<FlowHomeAddOfficeUserLicenseResponse> AddOfficeUserLicense(FlowHomeAddOfficeUserLicenseRequest addOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeRemoveOfficeUserLicenseResponse> RemoveOfficeUserLicense(FlowHomeRemoveOfficeUserLicenseRequest removeOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeUpdateOfficeUserLicenseResponse> UpdateOfficeUserLicense(FlowHomeUpdateOfficeUserLicenseRequest updateOfficeUserLicenseRequest);
    }
}
