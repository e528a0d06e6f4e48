/*
 * Declares the authentication calls of the flow server, keyed by plain Guids rather than a generic
 * token. They cover server info, external credential and OpenID lookups by user name, login with
 * credentials or a shared secret, session restore, logout, taking a session, and validating a
 * sitting. Results come wrapped in FlowServerResponse, or in FlowServerVoidResponse when there is
 * no payload.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Installer;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface IAuthenticationServer : IFlowServerGateway
	{
		FlowServerResponse<SharedServerInfo> GetServerInfo();
		FlowServerResponse<SharedRequiredCredentialCollection> GetExternalCredentialsInfo(string userName, SharedClientType clientType, TimeMeasurement timeMeasurement);
		FlowServerResponse<IEnumerable<SharedOpenIdConfiguration>> GetOpenIdConfigurationForUser(string userName, TimeMeasurement timeMeasurement);
		FlowServerResponse<SharedSession> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential, TimeMeasurement timeMeasurement);
        /// <summary>
        /// This call, RestoreSession and GetServerInfo are the only members without a
        /// TimeMeasurement; unlike LogIn, this one also takes no device name.
        /// </summary>
        FlowServerResponse<SharedSession> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret);
		FlowServerResponse<SharedSession> RestoreSession(Guid sittingKey);
		/// <summary>
		/// LogOut and TakeSession need both the session key and the sitting key.
		/// </summary>
		FlowServerResponse<string> LogOut(Guid sessionKey, Guid sittingKey, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> TakeSession(Guid sessionKey, Guid sittingKey, TimeMeasurement timeMeasurement);
		FlowServerVoidResponse ValidateSitting(Guid sittingKey, TimeMeasurement timeMeasurement);
	}
}
