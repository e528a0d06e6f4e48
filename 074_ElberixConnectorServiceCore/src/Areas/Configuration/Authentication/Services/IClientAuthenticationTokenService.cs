/*
 * Contract for getting access tokens for an IClientAuthentication; the overloads add a
 * forceNewToken flag and a username and password that replace the stored ones.
 */
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Services
{
    public interface IClientAuthenticationTokenService
    {
        Task<ClientAuthenticationTokenService.Token> GetAccessToken(IClientAuthentication authentication, CancellationToken cancellationToken);
        Task<ClientAuthenticationTokenService.Token> GetAccessToken(IClientAuthentication authentication, bool forceNewToken, CancellationToken cancellationToken);
        Task<ClientAuthenticationTokenService.Token> GetAccessToken(IClientAuthentication authentication, bool forceNewToken, string overrideUsername, string overridePassword, CancellationToken cancellationToken);
        /// <summary>
        /// Takes only the authentication and returns nothing.
        /// </summary>
        void InvalidateAccessToken(IClientAuthentication authentication);
    }
}
