/*
 * Maps each authentication operation to a named remote endpoint through the Get and PostSerialized
 * helpers inherited from RemoteBase. Each method builds a dictionary of string parameters and
 * returns the helper's task without awaiting it, so results and errors come straight from the
 * helper. Enums and booleans are turned into strings with ToString, and Guids with either ToString
 * or ToShortGuid. Credential objects for the password and OpenID logins travel as a serialized
 * body. The class holds no state of its own, so calls may come in any order; callers supply the
 * session and sitting keys that later calls need.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// Calls the authentication endpoints by name. Every call except LogIn sends its values as
    /// query parameters.
    /// </summary>
    public class RemoteAuthenticationServer : RemoteBase, IAuthenticationServer, IFlowServerGateway
    {
        /// <summary>
        /// All three dependencies go unchanged to RemoteBase, which owns the channel and serializer
        /// used by every call below.
        /// </summary>
        public RemoteAuthenticationServer(IRemoteChannel channel, ISerializer serializer, IDiagnosticConfiguration diagnosticConfiguration)
            : base(channel, serializer, diagnosticConfiguration)
        {
        }

        public Task<FlowServerResponse<SharedServerInfo>> GetServerInfo()
        {
            // Null stands for no parameters here; the same is done in GetOpenIdConfiguration.
            return Get<SharedServerInfo>("GetServerInfo", null);
        }

        public Task<FlowServerResponse<IEnumerable<SharedOpenIdConfiguration>>> GetOpenIdConfigurationForUser(string userName)
        {
            // The user name is passed as given, with no trimming or null check, so an empty or
            // null name reaches the helper unchanged.
            var paramenters = new Dictionary<string, string>
                              	{
                              		{ "USER_NAME", userName }
                              	};

            return Get<IEnumerable<SharedOpenIdConfiguration>>
                ("GetOpenIdConfigurationForUser", paramenters);
        }

        public Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(string userName, SharedClientType clientType)
        {
            // clientType.ToString() sends the enum member's name, for example a member named
            // Desktop becomes "Desktop"; an undefined numeric value would be sent as its digits
            // instead.
            var paramenters = new Dictionary<string, string>
                              	{
                              		{ "USER_NAME", userName },
                              		{ "CLIENT_TYPE", clientType.ToString() }
                              	};

            return Get<SharedRequiredCredentialCollection>
                ("GetExternalCredentialsInfo", paramenters);
        }

        public Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential, bool slimLogin)
        {
            // slimLogin.ToString() yields "True" or "False" with a capital first letter, so the
            // server must parse booleans in that form.
            var parameters = new Dictionary<string, string>
                              	{
                              		{ "USER_NAME", userName },
                              		{ "DEVICE_ID", deviceId },
                              		{ "DEVICE_NAME", deviceName },
                              		{ "OPERATING_SYSTEM", operatingSystem.ToString() },
                              		{ "SLIM_LOGIN", slimLogin.ToString() }
                              	};

            // The credential goes in the serialized body, not the parameters, so it is kept out of
            // the query string.
            return PostSerialized<SharedSession>("LogIn", parameters, flowCredential);
        }

        public Task<FlowServerResponse<SharedSession>> RestoreSession(Guid sittingKey)
        {
            // This call sends the key in full Guid form, while LogOut, TakeSession and
            // ValidateSitting send the short form. The server has to accept whichever form each
            // endpoint gets.
            Dictionary<string, string> getParameters = new Dictionary<string, string>
                                                            {
                                                                { "SITTING_KEY", sittingKey.ToString() }
                                                            };

            // The result type matches LogIn, so a restored session arrives in the same shape as a
            // fresh one.
            return Get<SharedSession>("RestoreSession", getParameters);
        }

        /// <summary>
        /// The shared secret is passed as a plain query parameter, not in a body.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret)
        {
            // Unlike LogIn, no DEVICE_NAME is sent here, and the call is a Get rather than a Post.
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "USER_NAME", userName },
                                                                { "DEVICE_ID", deviceId },
                                                                { "OPERATING_SYSTEM", operatingSystem.ToString() },
                                                                { "SECRET_TOKEN", commonSecret },
                                                            };

            return Get<SharedSession>("LogInPreAuthenticated", getparameters);
        }

        /// <summary>
        /// Both keys are required; the method does not check for Guid.Empty before sending.
        /// </summary>
        public Task<FlowServerResponse<string>> LogOut(Guid sessionKey, Guid sittingKey)
        {
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "SESSION_KEY", sessionKey.ToShortGuid() },
                                                                { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                            };

            // The reply is read as a plain string; this method neither inspects nor interprets it.
            return Get<string>("LogOut", getparameters);
        }

        /// <summary>
        /// Null, true or false is whatever the server returns; the client does not read it here.
        /// </summary>
        public Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey, Guid sittingKey)
        {
            // The parameter set is the same as for LogOut, and only the endpoint name and result
            // type differ.
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "SESSION_KEY", sessionKey.ToShortGuid() },
                                                                { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                            };

            return Get<bool?>("TakeSession", getparameters);
        }

        /// <summary>
        /// Success is shown by the void response alone. No result is returned.
        /// </summary>
        public Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey)
        {
            // Only the sitting key is sent; no session key is needed for this check.
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                            };

            // The non-generic Get overload is used because the endpoint returns no value, matching
            // the FlowServerVoidResponse return type.
            return Get("ValidateSitting", getparameters);
        }

        /// <summary>
        /// The id token travels in the body, like the credential of LogIn.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken, string deviceId, string deviceName, SharedClientType operatingSystem)
        {
            // No USER_NAME parameter is sent; only device values go into the query.
            var parameters = new Dictionary<string, string>
                              	{
                              		{ "DEVICE_ID", deviceId },
                              		{ "DEVICE_NAME", deviceName },
                              		{ "OPERATING_SYSTEM", operatingSystem.ToString() }
                              	};

            // The bare id token is wrapped in a new SharedOpenIdFlowCredential with only IdToken
            // set, so this can share a body type with LogInWithOpenidWithExternalCredentials.
            return PostSerialized<SharedSession>("LogInWithOpenid", parameters, new SharedOpenIdFlowCredential { IdToken = idToken });
        }

        public Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(string deviceId, string deviceName, SharedClientType operatingSystem, SharedOpenIdFlowCredential openIdFlowCredential)
        {
            // The query parameters are the same three as in LogInWithOpenid; the two calls differ
            // in their body and endpoint.
            var parameters = new Dictionary<string, string>
                              	{
                              		{ "DEVICE_ID", deviceId },
                              		{ "DEVICE_NAME", deviceName },
                              		{ "OPERATING_SYSTEM", operatingSystem.ToString() }
                              	};

            // The endpoint name ends in FlowCredentials while the method name ends in
            // ExternalCredentials; the string, not the method name, selects the server route.
            return PostSerialized<SharedSession>("LogInWithOpenidWithFlowCredentials", parameters, openIdFlowCredential);
        }

        /// <summary>
        /// Unlike GetOpenIdConfigurationForUser, this takes no user name and returns a single
        /// configuration object rather than a sequence.
        /// </summary>
        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration()
        {
            return Get<SharedUltimateOpenIdConfiguration>("GetOpenIdConfiguration", null);
        }
    }
}
