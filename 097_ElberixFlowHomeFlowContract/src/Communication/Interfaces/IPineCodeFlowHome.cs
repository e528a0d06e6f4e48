/*
 * Service contract for looking up a server address, checking whether the pin service is online and
 * fetching a server pin.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    // ReSharper disable once InconsistentNaming
    public interface IPineCodeFlowHome
    {
        FlowHomeResponse<FlowHomeServerAddressResponse> GetServerAddress(FlowHomeServerAddressRequest addressRequest);
        FlowHomeResponse<FlowHomeIsPinServiceOnlineResponse> IsPineCodeServiceOnline(FlowHomeIsPinServiceOnlineRequest isPinServiceOnlineRequest);
        FlowHomeResponse<FlowHomeServerPinResponse> GetServerPin(FlowHomeServerPinRequest serverPinRequest);
    }
}
