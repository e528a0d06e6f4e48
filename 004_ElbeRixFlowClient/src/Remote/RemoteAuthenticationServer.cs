using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Communication;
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
    /// query parameters; the timeMeasurement arguments are not used here.
    /// </summary>
    public class RemoteAuthenticationServer : RemoteBase, IAuthenticationServer, IFlowServerGateway
    {
        public RemoteAuthenticationServer(IRemoteChannel channel, ISerializer serializer)
            : base(channel, serializer)
        {
        }

        public FlowServerResponse<SharedServerInfo> GetServerInfo()
        {
            // The cast picks the Get overload that takes a parameter dictionary, since a bare null
            // would be ambiguous.
            return Get<SharedServerInfo>("GetServerInfo", (Dictionary<string, string>)null);
        }

        public FlowServerResponse<IEnumerable<SharedOpenIdConfiguration>> GetOpenIdConfigurationForUser(string userName, TimeMeasurement timeMeasurement)
        {
            var paramenters = new Dictionary<string, string>
                              	{
                              		{ "USER_NAME", userName }
                              	};

            return Get<IEnumerable<SharedOpenIdConfiguration>>
                ("GetOpenIdConfigurationForUser", paramenters);
        }

        public FlowServerResponse<SharedRequiredCredentialCollection> GetExternalCredentialsInfo(string userName, SharedClientType clientType, TimeMeasurement timeMeasurement)
        {
            var paramenters = new Dictionary<string, string>
                              	{
                              		{ "USER_NAME", userName },
                              		{ "CLIENT_TYPE", clientType.ToString() }
                              	};

            return Get<SharedRequiredCredentialCollection>
                ("GetExternalCredentialsInfo", paramenters);
        }

        public FlowServerResponse<SharedSession> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential, TimeMeasurement timeMeasurement)
        {
            var parameters = new Dictionary<string, string>
                              	{
                              		{ "USER_NAME", userName },
                              		{ "DEVICE_ID", deviceId },
                              		{ "DEVICE_NAME", deviceName },
                              		{ "OPERATING_SYSTEM", operatingSystem.ToString() }
                              	};

            // The credential goes in the serialized body, not the parameters, so it is kept out of
            // the query string.
            return PostSerialized<SharedSession>("LogIn", parameters, flowCredential);
        }

        public FlowServerResponse<SharedSession> RestoreSession(Guid sittingKey)
        {
            // This call sends the key in full Guid form, while LogOut, TakeSession and
            // ValidateSitting send the short form. The server has to accept whichever form each
            // endpoint gets.
            Dictionary<string, string> getParameters = new Dictionary<string, string>
                                                            {
                                                                { "SITTING_KEY", sittingKey.ToString() }
                                                            };

            return Get<SharedSession>("RestoreSession", getParameters);
        }

        /// <summary>
        /// The shared secret is passed as a plain query parameter, not in a body.
        /// </summary>
        public FlowServerResponse<SharedSession> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret)
        {
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "USER_NAME", userName },
                                                                { "DEVICE_ID", deviceId },
                                                                { "OPERATING_SYSTEM", operatingSystem.ToString() },
                                                                { "SECRET_TOKEN", commonSecret },
                                                            };

            return Get<SharedSession>("LogInPreAuthenticated", getparameters);
        }

        public FlowServerResponse<string> LogOut(Guid sessionKey, Guid sittingKey, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "SESSION_KEY", sessionKey.ToShortGuid() },
                                                                { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                            };

            return Get<string>("LogOut", getparameters);
        }

        /// <summary>
        /// Null, true or false is whatever the server returns; the client does not read it here.
        /// </summary>
        public FlowServerResponse<bool?> TakeSession(Guid sessionKey, Guid sittingKey, TimeMeasurement timeMeasurement)
        {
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
        public FlowServerVoidResponse ValidateSitting(Guid sittingKey, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> getparameters = new Dictionary<string, string>
                                                            {
                                                                { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                            };

            return Get("ValidateSitting", getparameters);
        }
    }
}
