/*
 * Declares two asynchronous exchanges that both yield SharedConnectorAuthenticationInfo: one
 * trades an external authentication code and the other refreshes a token. Neither takes a session.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IExternalTokenExchangeService : IFlowServerGateway
    {
        Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> ExchangeCode(SharedExternalAuthenticationExchangeRequest exchangeRequest);
        Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> RefreshToken(SharedExternalRefreshExchangeRequest exchangeRequest);
    }
}
