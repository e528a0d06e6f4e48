/*
 * Service contract for office user licenses. It creates and downloads license data, both returning
 * FlowHomeLicenseResponse inside FlowHomeResponse. It also lists, adds, removes and updates a
 * user's licenses, and each of those has its own request and response types.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    public interface IOfficeLicenseFlowHome
    {
        FlowHomeResponse<FlowHomeLicenseResponse> CreateOfficeUserLicenseData(FlowHomeCreateOfficeUserLicenseRequest createOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeLicenseResponse> DownloadOfficeUserLicenseData(FlowHomeDownloadOfficeUserLicenseRequest downloadOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeGetOfficeUserLicensesResponse> GetOfficeUserLicenses(FlowHomeGetOfficeUserLicensesRequest getOfficeUserLicensesRequest);
        FlowHomeResponse<FlowHomeAddOfficeUserLicenseResponse> AddOfficeUserLicense(FlowHomeAddOfficeUserLicenseRequest addOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeRemoveOfficeUserLicenseResponse> RemoveOfficeUserLicense(FlowHomeRemoveOfficeUserLicenseRequest removeOfficeUserLicenseRequest);
        FlowHomeResponse<FlowHomeUpdateOfficeUserLicenseResponse> UpdateOfficeUserLicense(FlowHomeUpdateOfficeUserLicenseRequest updateOfficeUserLicenseRequest);
    }
}
