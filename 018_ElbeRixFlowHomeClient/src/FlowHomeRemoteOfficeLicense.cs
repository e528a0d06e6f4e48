using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Flowhome remote block
  /// </summary>
  public class FlowHomeRemoteOfficeLicense : FlowHomeRemoteBase, IOfficeLicenseFlowHome
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="flowHomeAddress"></param>
    /// <param name="logger"></param>
    public FlowHomeRemoteOfficeLicense(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
    {
    }

    /// <summary>
    /// Creates server office certificate
    /// </summary>
    /// <param name="createOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeLicenseResponse> CreateOfficeUserLicenseData(FlowHomeCreateOfficeUserLicenseRequest createOfficeUserLicenseRequest)
    {
      // Office certificates use office usage rights instead of server usage rights.
      var internalResponseObjects = new List<ZalsaZoSerializable>
      {
        new LicenseCertificateFileSigned(),
        new LicenseCertificateFile<OfficeUsageRights>()
      };

      // The list passed here is grown by the base class with the response and failure types.
      return Post<FlowHomeLicenseResponse>("CreateOfficeUserLicenseData", createOfficeUserLicenseRequest, internalResponseObjects);
    }


    /// <summary>
    /// Downloads a server office license data blob
    /// </summary>
    /// <param name="downloadOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeLicenseResponse> DownloadOfficeUserLicenseData(FlowHomeDownloadOfficeUserLicenseRequest downloadOfficeUserLicenseRequest)
    {
      // Must match the list used by GetFlowHomeDownloadOfficeUserLicenseRequestJson, so the online
      // and offline requests announce the same versions.
      var internalResponseObjects = new List<ZalsaZoSerializable>
      {
        new LicenseCertificateFileSigned(),
        new LicenseCertificateFile<OfficeUsageRights>()
      };

      return Post<FlowHomeLicenseResponse>("DownloadOfficeUserLicenseData", downloadOfficeUserLicenseRequest, internalResponseObjects);
    }

    /// <summary>
    /// Downloads a server office license data blob with offline user
    /// </summary>
    /// <param name="downloadOfflineOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeLicenseResponse> OfflineDownloadOfficeUserLicenseData(FlowHomeDownloadOfflineOfficeUserLicenseRequest downloadOfflineOfficeUserLicenseRequest)
    {
      // Unlike the online download, no certificate types are announced beyond those reachable from
      // the response type.
      return Post<FlowHomeLicenseResponse>("DownloadOfflineOfficeUserLicenseData", downloadOfflineOfficeUserLicenseRequest);
    }
   

    /// <summary>
    /// Gets a flowhome offline request json for downloading server office license data blob
    /// </summary>
    /// <param name="downloadOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public string GetFlowHomeDownloadOfficeUserLicenseRequestJson(FlowHomeDownloadOfficeUserLicenseRequest downloadOfficeUserLicenseRequest)
    {
      // The offline text carries this mapping, so the service replies with versions this client
      // can read.
      var internalResponseObjects = new List<ZalsaZoSerializable>
      {
        new LicenseCertificateFileSigned(),
        new LicenseCertificateFile<OfficeUsageRights>()
      };

      // Gives the request text for offline use instead of posting it.
      return GetOfflineFlowHomeRequestJson<FlowHomeLicenseResponse>(downloadOfficeUserLicenseRequest, internalResponseObjects);
    }
    
    
    /// <summary>
    /// Get office user licenses
    /// </summary>
    /// <param name="getOfficeUserLicensesRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeGetOfficeUserLicensesResponse> GetOfficeUserLicenses(
      FlowHomeGetOfficeUserLicensesRequest getOfficeUserLicensesRequest)
    {
      // The endpoint name matches the method name, and the reply type carries the license list.
      return Post<FlowHomeGetOfficeUserLicensesResponse>("GetOfficeUserLicenses", getOfficeUserLicensesRequest);
    }

    /// <summary>
    /// Add office user license
    /// </summary>
    /// <param name="addOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeAddOfficeUserLicenseResponse> AddOfficeUserLicense(FlowHomeAddOfficeUserLicenseRequest addOfficeUserLicenseRequest)
    {
      // Returns a typed response; failures arrive in the response, not as an exception, unless the
      // HTTP call itself fails.
      return Post<FlowHomeAddOfficeUserLicenseResponse>("AddOfficeUserLicense", addOfficeUserLicenseRequest);
    }

    /// <summary>
    /// Remove office user license
    /// </summary>
    /// <param name="removeOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeRemoveOfficeUserLicenseResponse> RemoveOfficeUserLicense(FlowHomeRemoveOfficeUserLicenseRequest removeOfficeUserLicenseRequest)
    {
      // Errors from the service come back as a failure in the response; transport errors surface
      // as exceptions.
      return Post<FlowHomeRemoveOfficeUserLicenseResponse>("RemoveOfficeUserLicense", removeOfficeUserLicenseRequest);
    }

    /// <summary>
    /// Update office user license
    /// </summary>
    /// <param name="updateOfficeUserLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeUpdateOfficeUserLicenseResponse> UpdateOfficeUserLicense(FlowHomeUpdateOfficeUserLicenseRequest updateOfficeUserLicenseRequest)
    {
      // Same call pattern as add and remove; only the endpoint name and types differ.
      return Post<FlowHomeUpdateOfficeUserLicenseResponse>("UpdateOfficeUserLicense", updateOfficeUserLicenseRequest);
    }

  }
}
