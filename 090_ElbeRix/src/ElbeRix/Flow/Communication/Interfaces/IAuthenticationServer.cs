/*
 * Declares the asynchronous contract for signing in and handling sessions: reading server and
 * OpenID configuration, finding which external credentials a user needs, several login routes that
 * each yield a SharedSession, restoring or taking over a session, logging out, and checking that a
 * sitting is still valid.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IAuthenticationServer : IFlowServerGateway
    {
        Task<FlowServerResponse<SharedServerInfo>> GetServerInfo();
        Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(string userName,
            SharedClientType clientType);
        /// <summary>
        /// slimLogin travels with the ordinary login; its SLIM_LOGIN query key is marked legacy.
        /// </summary>
        Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId, string deviceName,
            SharedClientType operatingSystem, SharedFlowCredential flowCredential,bool slimLogin);
        Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(string userName,
            string deviceId,
            SharedClientType operatingSystem, 
            string commonSecret);
        Task<FlowServerResponse<SharedSession>> RestoreSession(Guid sittingKey);
        Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken,
            string deviceId,
            string deviceName,
            SharedClientType operatingSystem);
        Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(string deviceId,
            string deviceName,
            SharedClientType operatingSystem,
            SharedOpenIdFlowCredential openIdFlowCredential);
        /// <summary>
        /// LogOut and TakeSession need both the session key and the sitting key, while
        /// RestoreSession and ValidateSitting take the sitting key alone; ValidateSitting returns
        /// no payload.
        /// </summary>
        Task<FlowServerResponse<string>> LogOut(Guid sessionKey, Guid sittingKey);
        Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey, Guid sittingKey);
        Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey);
        Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration();
    }
}
