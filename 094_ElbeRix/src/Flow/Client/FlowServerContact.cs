using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Coding.FeatureFlags;
using ElbeRix.Flow.Client.Packed;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// Represents information about some server state and connection - language, client count, ...
    /// </summary>
    public class FlowServerContact : ICanBePacked
    {
        private readonly SharedServerInfo serverInfo;
        private readonly FlowClient client;
        private Translations translations;

        public Translations TranslationsDictionary
        {
            get { return translations; }
        }

        internal FlowServerContact(FlowClient client, SharedServerInfo serverInfo)
        {
            this.client = client;
            this.serverInfo = serverInfo;
            // Translations are parsed once here from the server's XML for the client's language
            // code, so every server error shown to the user through this contact uses that
            // language; a malformed TranslationsXml makes construction throw.
            translations = new Translations(XDocument.Parse(serverInfo.TranslationsXml), client.LanguageCode);
            // The feature set is fixed at construction and is not refreshed when languages change
            // or a session starts.
            this.ServerFeatures = FeatureSet.FromString(serverInfo.Features);
        }

        /// <summary>
        /// Gets serverFeatures that current server supports
        /// </summary>
        public FeatureSet ServerFeatures { get; private set; }

        /// <summary>
        /// Gets FlowClient which was responsible for contacting to the server
        /// </summary>
        public FlowClient FlowClient
        {
            get { return client; }
        }

        public string HelpLink
        {
            get { return serverInfo.HelpLink; }
        }

        public string HelpLinkDescription
        {
            get { return serverInfo.HelpLinkDescription; }
        }

        public string HelpEmailAddress
        {
            get { return serverInfo.HelpEmailAddress; }
        }

        public string AzureTenant
        {
            get { return serverInfo.AzureTenant; }
        }

        public string AzureClientId
        {
            get { return serverInfo.AzureClientId; }
        }

        public IEnumerable<string> LanguageCodes
        {
            get
            {
                // Lazy projection over the current Languages list, so enumerating after
                // SetLanguages yields the new codes.
                return serverInfo.Languages.Select(l => l.Code);
            }
        }

        public IEnumerable<SharedLanguage> Languages
        {
            get
            {
                return serverInfo.Languages;
            }
        }

        public string InstallationName
        {
            get { return serverInfo.InstallationName; }
        }

        public NcAssemblyVersion NcAssemblyVersion
        {
            get { return ServerInfo.NcAssemblyVersion; }
        }

        /// <summary>
        /// Sends request to the server and gets information about required server credentials wchich should be sent together with the user/password.
        /// </summary>
        /// <param name="userName">User name (with domain if authentication mode is external ints)</param>
        /// <returns>Information about required credentials which should be sent together with the username and FLOW password</returns>
        public SharedRequiredCredentialCollection GetRequiredExternalCredentials(string userName)
        {
            // Each call builds a new bus so server failures are turned into messages using the
            // translations current at call time.
            var bus = new ServerErrorTranslationBus<IAuthenticationServer>(client.Authenticator, translations);
            return RootTimeMeasurement.Measure(
                "GET_EXTERNAL_CREDENTIALS",
                measurement =>
                {
                    var response = bus.Call(
                        (auth, measure) => auth.GetExternalCredentialsInfo(userName, FlowClient.ClientContext.ClientType, measure),
                        measurement);

                    return response;
                });
        }

        public IEnumerable<SharedOpenIdConfiguration> GetOpenIdConfigurationOrNull(string userName)
        {
            var bus = new ServerErrorTranslationBus<IAuthenticationServer>(client.Authenticator, translations);
            return RootTimeMeasurement.Measure(
                "GetOpenIdConfigurationForUser",
                measurement =>
                {
                    var response = bus.Call(
                        (auth, measure) => auth.GetOpenIdConfigurationForUser(userName, measure),
                        measurement);

                    return response;
                });
        }

        /// <summary>
        /// Log in to the server and returns the session if succeeded.
        /// </summary>
        public FlowSession StartSession(string userName, string flowPassword, IEnumerable<SharedExternalCredential> credentials)
        {
            return StartSession(userName, flowPassword, credentials, null);
        }

        /// <summary>
        /// Log in to the server and returns the session if succeeded.
        /// </summary>
        public FlowSession StartSession(string userName, string flowPassword, IEnumerable<SharedExternalCredential> credentials, string bearerToken)
        {
            var bus = new ServerErrorTranslationBus<IAuthenticationServer>(client.Authenticator, translations);

            // All stored sessions are deleted before logging in, even if the login then fails, so
            // a failed attempt also drops previously saved sessions.
            FlowClient.ClientContext.SessionStorage.DeleteAll();

            FlowSession session = RootTimeMeasurement.Measure(
                "START_SESSION",
                measurement =>
                {
                    var sessionDC = bus.Call(
                        (auth, measure) => auth.LogIn(
                            userName,
                            FlowClient.ClientContext.DeviceId,
                            FlowClient.ClientContext.DeviceName,
                            FlowClient.ClientContext.ClientType,
                            new SharedFlowCredential
                                {
                                    FlowPassword = flowPassword,
                                    ExternalCredentialInfos = credentials.ToList(),
                                    BearerToken = bearerToken
                                },
                            measure),
                        measurement);

                    // The session keeps the external credentials it was started with; a restored
                    // session gets an empty list instead.
                    return new FlowSession(sessionDC, this, credentials);
                });

            // The theme is applied outside the measured block, so its server call is not counted
            // in START_SESSION time.
            SetActiveTheme(session);
            return session;
        }

        /// <summary>
        /// Restores previously initialized session on the server (i.e. when application after crash or just reconnecting to server)
        /// </summary>
        public FlowSession RestoreSession(string sittingKey)
        {
            var bus = new ServerErrorTranslationBus<IAuthenticationServer>(client.Authenticator, translations);

            SharedSession sessionDC = RootTimeMeasurement.Measure(
                "RESTORE_SESSION",
                measurement => bus.Call(
                    (auth, measure) => auth.RestoreSession(new Guid(sittingKey)),
                    measurement));

            FlowSession session = new FlowSession(sessionDC, this, new List<SharedExternalCredential>());

            SetActiveTheme(session);

            return session;
        }

        private void SetActiveTheme(FlowSession flowSession)
        {
            // Servers older than 6.6.0 have no branding service, so the default theme is used
            // instead of asking the server.
            if (flowSession.IsServerAtLeast(6, 6, 0))
            {
                BrandingPortableSession session = new BrandingPortableSession(flowSession);
                SharedTheme theme = session.GetActiveTheme();
                flowSession.SetActiveTheme(theme);
            }
            else
            {
                flowSession.SetActiveTheme(SharedTheme.DefaultTheme);
            }
        }

        /// <summary>
        /// Gets an information about the current server
        /// </summary>
        public SharedServerInfo ServerInfo
        {
            get
            {
                return serverInfo;
            }
        }

        /// <summary>
        /// This method is implemented here only for saving FlowServerContact to the packed format
        /// and restoring it from the packed format. You must not use this method.
        /// </summary>
        /// <param name="packingContext">PackingContext</param>
        /// <returns>PackedFlowServerContact</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Only the server info is packed; translations and features are rebuilt from it when
            // unpacking.
            return new PackedFlowServerContact
                        {
                            ServerInfo = serverInfo
                        };
        }

        /// <summary>
        /// This constructor is implemented here only for saving FlowServerContact to the packed format
        /// and restoring it from the packed format. You must not use this constructor.
        /// </summary>
        /// <param name="packed">PackedFlowServerContact</param>
        /// <param name="packingContext">PackingContext</param>
        public FlowServerContact(PackedFlowServerContact packed, PackingContext packingContext)
            : this(packingContext.Peek<FlowClient>(), UpgradeServerInfoVersion(packed.ServerInfo))
        {
        }

        public void SetLanguages(List<SharedLanguage> languages)
        {
            // Replaces the list inside the shared server info object itself, so anything else
            // holding that object sees the change and it is packed with it.
            serverInfo.Languages = languages;
        }

        private static SharedServerInfo UpgradeServerInfoVersion(SharedServerInfo serverInfo)
        {
            if (serverInfo.NcAssemblyVersion == null)
            {
                serverInfo.NcAssemblyVersion = new NcAssemblyVersion { Major = 6, Minor = 0, Build = 0, Revision = 0 };
            }

            return serverInfo;
        }
    }

}
