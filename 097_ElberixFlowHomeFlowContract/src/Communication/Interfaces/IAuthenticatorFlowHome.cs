/*
 * Service contract asking whether a customer is registered, answered inside a FlowHomeResponse.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Authenticator;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    public interface IAuthenticatorFlowHome
    {
        FlowHomeResponse<FlowHomeIsCustomerRegisteredResponse> IsCustomerRegistered(FlowHomeIsCustomerRegisteredRequest request);
    }
}
