using System;
using System.ServiceModel;

using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.Administration;
using Elberix.Flow.Communication.DC.Authentication;

namespace Elberix.Flow.Communication.Interfaces
{
     /// <summary>
    /// Services related to the authentication service.
    /// </summary>
    public interface IAuthenticationServer : IFlowServerGateway
    {
        /// <summary>
        /// Gets the server info.
        /// </summary>
        /// <returns></returns>
        FlowServerResponse<SharedServerInfo> GetServerInfo();

        /// <summary>
        /// Gets the external credentials info.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <returns></returns>
        FlowServerResponse<SharedRequiredCredentialCollection> GetExternalCredentialsInfo(string userName, SharedClientType clientType);

        /// <summary>
        /// Logs the in.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="operatingSystem">The operating system.</param>
        /// <param name="flowCredential">The flow credential.</param>
        /// <returns></returns>
        FlowServerResponse<SharedSession> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential);

        /// <summary>
        /// Log in the user with no password.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="operatingSystem">The operating system.</param>
        /// <param name="commonSecret">The common secret</param>
        /// <returns></returns>
        FlowServerResponse<SharedSession> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret);

        /// <summary>
        /// Restores the session.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<SharedSession> RestoreSession(Guid sittingKey);

        /// <summary>
        /// Logins with openid.
        /// </summary>
        /// <param name="idToken">The id token.</param>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="operatingSystem">The operating system.</param>
        /// <returns></returns>
        FlowServerResponse<SharedSession> LogInWithOpenid(string idToken, string deviceId, string deviceName, SharedClientType operatingSystem);
        /// <summary>
        /// Same result as LogInWithOpenid, but it takes an OpenID credential object instead of a
        /// raw id token, and it has no idToken parameter.
        /// </summary>
        FlowServerResponse<SharedSession> LogInWithOpenidWithExternalCredentials(string deviceId, string deviceName, SharedClientType operatingSystem, SharedOpenIdFlowCredential openIdFlowCredential);



        /// <summary>
        /// Logs out a user.
        /// </summary>
        /// <param name="sessionKey">The session key.</param>
        /// <param name="sittingKey">The sitting key.</param>
        /// <returns>If the log out was successful.</returns>
        FlowServerResponse<string> LogOut(Guid sessionKey, Guid sittingKey);

        /// <summary>
        /// Takes the session.
        /// </summary>
        /// <param name="sessionKey">The session key.</param>
        /// <param name="sittingKey">The sitting key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> TakeSession(Guid sessionKey, Guid sittingKey);

        /// <summary>
        /// Validations the sitting.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        FlowServerVoidResponse ValidateSitting(Guid sittingKey);

        /// <summary>
        /// Gets the open id configuration.
        /// </summary>
        FlowServerResponse<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration();
    }
}
