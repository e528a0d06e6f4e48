/*
 * Declares the customer registration check, which returns the response data or a FlowHomeFailure.
 */
using ElbeRix.Flow.Home.Communication.DC.License.Authenticator;

namespace Elberix.Flow.Home.Communication.Interfaces
{
    public interface IAuthenticatorFlowHome
    {
        FlowHomeResponse<FlowHomeIsCustomerRegisteredResponse> IsCustomerRegistered(FlowHomeIsCustomerRegisteredRequest request);
    }
}
