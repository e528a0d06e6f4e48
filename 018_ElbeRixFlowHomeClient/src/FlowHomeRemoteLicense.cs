using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Flowhome remote block
  /// </summary>
  public class FlowHomeRemoteLicense : FlowHomeRemoteBase, ILicenseFlowHome
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="flowHomeAddress"></param>
    /// <param name="logger"></param>
    public FlowHomeRemoteLicense(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
    {
    }

    /// <summary>
    /// Gets demo license key for on premise server
    /// </summary>
    /// <param name="askDemoLicenseKeyRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskOnPremiseDemoFlowServerLicenseKey(FlowHomeAskOnPremiseDemoLicenseKeyRequest askDemoLicenseKeyRequest)
    {
      // The endpoint name has no "OnPremise" in it, unlike this method's name.
      return Post<FlowHomeAskDemoLicenseKeyResponse>("AskDemoFlowServerLicenseKey", askDemoLicenseKeyRequest);
    }

    /// <summary>
    /// Gets demo license key for azure server
    /// </summary>
    /// <param name="askDemoLicenseKeyRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> AskAzureDemoFlowServerLicenseKey(FlowHomeAskAzureDemoLicenseKeyRequest askDemoLicenseKeyRequest)
    {
      // The request type differs from the on-premise variant, but the response type is the same.
      return Post<FlowHomeAskDemoLicenseKeyResponse>("AskAzureDemoFlowServerLicenseKey", askDemoLicenseKeyRequest);
    }

    /// <summary>
    /// Creates demo server license data (certificate and signed certificate)
    /// </summary>
    /// <param name="createDemoLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeLicenseResponse> CreateDemoFlowServerLicenseData(FlowHomeCreateDemoLicenseRequest createDemoLicenseRequest)
    {
      // These nested types are listed so their versions are announced too, along with the license
      // response and failure types.
      var internalResponseObjects = new List<ZalsaZoSerializable>
      {
        new LicenseCertificateFileSigned(),
        new LicenseCertificateFile<FlowServerUsageRights>()
      };
      // The same certificate types are announced by the other server license calls, so a change to
      // one list likely belongs in all of them.
      return Post<FlowHomeLicenseResponse>("CreateDemoFlowServerLicenseData", createDemoLicenseRequest, internalResponseObjects);
    }

    /// <summary>
    /// Creates demo server license extension
    /// </summary>
    /// <param name="askDemoLicenseExtensionRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeAskDemoLicenseExtensionResponse> AskDemoFlowServerLicenseExtension(
      FlowHomeAskDemoLicenseExtensionRequest askDemoLicenseExtensionRequest)
    {
      // No extra types are announced, so only the response type's properties are scanned.
      return Post<FlowHomeAskDemoLicenseExtensionResponse>("AskDemoFlowServerLicenseExtension", askDemoLicenseExtensionRequest);
    }

    /// <summary>
    /// Creates customer server license data (certificate and signed certificate)
    /// </summary>
    /// <param name="createCustomerLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeLicenseResponse> CreateCustomerFlowServerLicenseData(FlowHomeCreateCustomerLicenseRequest createCustomerLicenseRequest)
    {
      // Same type list as demo license creation; server usage rights are in the typed certificate.
      var internalResponseObjects = new List<ZalsaZoSerializable>
      {
        new LicenseCertificateFileSigned(),
        new LicenseCertificateFile<FlowServerUsageRights>()
      };
      return Post<FlowHomeLicenseResponse>("CreateCustomerFlowServerLicenseData", createCustomerLicenseRequest, internalResponseObjects);
    }

    /// <summary>
    /// Generates server license data (certificate and signed certificate)
    /// </summary>
    /// <param name="generateLicenseRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeLicenseResponse> GenerateFlowServerLicenseData(FlowHomeGenerateLicenseRequest generateLicenseRequest)
    {
      var internalResponseObjects = new List<ZalsaZoSerializable>
      {
        new LicenseCertificateFileSigned(),
        new LicenseCertificateFile<FlowServerUsageRights>()
      };
      // Generation announces the same certificate types as creation, so both replies are read the
      // same way.
      return Post<FlowHomeLicenseResponse>("GenerateFlowServerLicenseData", generateLicenseRequest, internalResponseObjects);
    }
  }
}
