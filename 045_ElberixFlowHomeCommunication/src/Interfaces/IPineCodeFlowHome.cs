/*
 * Declares the pin code calls: server address lookup, a service online check and server pin
 * retrieval.
 */
using ElbeRix.Flow.Home.Communication.DC.PineCode;
namespace Elberix.Flow.Home.Communication.Interfaces
{
    public interface IPineCodeFlowHome
    {
        FlowHomeResponse<FlowHomeServerAddressResponse> GetServerAddress(FlowHomeServerAddressRequest addressRequest);
        FlowHomeResponse<FlowHomeIsPinServiceOnlineResponse> IsPineCodeServiceOnline(FlowHomeIsPinServiceOnlineRequest isPinServiceOnlineRequest);
        FlowHomeResponse<FlowHomeServerPinResponse> GetServerPin(FlowHomeServerPinRequest serverPinRequest);
    }
}
