/*
 * Declares login and token refresh for an authentication flow; both resolve to a maybe of either
 * connector auth info or an error message, and T is the type of stored auth info that Refresh
 * receives.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public interface IAuthAuthenticationHandler<T>
    {
        public Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>> Authenticate(IAuthenticationCallbackListener callbackListener, ClientAuthenticationDefinition authenticationDefinition);

        public Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>> Refresh(RefreshAuthentication<T> refreshAuthenticationInfo);
    }
}
