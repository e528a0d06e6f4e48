using Microsoft.Extensions.Logging;
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Flowhome remote block
  /// </summary>
  public class FlowHomeRemotePineCode : FlowHomeRemoteBase, IPineCodeFlowHome
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="flowHomeAddress"></param>
    /// <param name="logger"></param>
    public FlowHomeRemotePineCode(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
    {
    }

    /// <summary>
    /// Gets pine code server address
    /// </summary>
    /// <param name="addressRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeServerAddressResponse> GetServerAddress(FlowHomeServerAddressRequest addressRequest)
    {
      // The endpoint name must match the service method name.
      return Post<FlowHomeServerAddressResponse>("GetServerAddress", addressRequest);
    }

    /// <summary>
    /// Check pine code server online status
    /// </summary>
    /// <param name="isPinServiceOnlineRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeIsPinServiceOnlineResponse> IsPineCodeServiceOnline(FlowHomeIsPinServiceOnlineRequest isPinServiceOnlineRequest)
    {
      // A network failure throws from the request instead of returning a response.
      return Post<FlowHomeIsPinServiceOnlineResponse>("IsPineCodeServiceOnline", isPinServiceOnlineRequest);
    }

    /// <summary>
    /// Gets server pin code status
    /// </summary>
    /// <param name="serverPinRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeServerPinResponse> GetServerPin(FlowHomeServerPinRequest serverPinRequest)
    {
      // Only the response type and failure type are announced in the mapping.
      return Post<FlowHomeServerPinResponse>("GetServerPin", serverPinRequest);
    }
  }
}
