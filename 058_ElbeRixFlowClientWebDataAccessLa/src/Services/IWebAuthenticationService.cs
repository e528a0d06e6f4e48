/*
 * Authentication contract for the web layer. Password or bearer-token login, OpenID id-token
 * login, session restore and transaction join each resolve to a SharedSession. Logout, taking back
 * a sitting and token refresh act on an existing web session. It also reports which external
 * credentials a user needs and the OpenID configuration.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface IWebAuthenticationService
    {
        /// <summary>
        /// User name, password and bearer token arrive together, along with any external
        /// credentials.
        /// </summary>
        Task< SharedSession > LogIn( HttpContext context, string userName, string password, string bearerToken, string language, string deviceId, IEnumerable<SharedExternalCredential> externalCredentials );

        Task< SharedSession > LogInWithIdToken( HttpContext context, SharedOpenIdAuthenticationInfo authenticationInfo, string language, string deviceId, IEnumerable<SharedExternalCredential> externalCredentials );

        Task LogOut( IWebSession webSession );

        Task< SharedSession > RestoreSession( HttpContext context, string userName, string language, string sessionKey, string deviceId );

        Task< SharedSession > JoinTransactionSession( HttpContext context, string userName, string language, string deviceId );

        Task TakeBackSitting( IWebSession webSession );

        Task< SharedRequiredCredentialCollection > GetRequiredExternalCredentials( HttpContext context, string userName, string deviceId );

        Task< SharedUltimateOpenIdConfiguration > GetOpenIdConfiguration( HttpContext context, string language, string deviceId );

        /// <summary>
        /// Unlike the other members, RefreshTokens is synchronous.
        /// </summary>
        void RefreshTokens( IWebSession webSession, SharedOpenIdAuthenticationInfo openIdInfo );
    }
}
