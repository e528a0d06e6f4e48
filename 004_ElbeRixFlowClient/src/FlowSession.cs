/*
 * Holds the client-side state of one logged-in flow session: the SharedSession from the server,
 * the FlowServerContact it came through, external system credentials, OpenID data and the active
 * theme. Most properties read straight through to SharedSession, so replacing that object in
 * TryRestoreSession changes them all at once. The parameterless SetSensitiveSession snapshots the
 * sensitive fields; once a snapshot exists, Pack and WriteToJson leave those fields out of their
 * output. The snapshot can later be written back with SetSensitiveSession(snapshot) or
 * SetBackSensitiveSessionInfo. ReadFromJson reads exactly what WriteToJson writes, in the same
 * order, and takes the FlowServerContact from the packing context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Packed;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Client.TypeConverters;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// Connector authentication entries live in SharedSession.ConnectorAuthenticationInfos and are
    /// keyed by connector instance name. External credentials live only in the private array.
    /// </summary>
    public class FlowSession : ITypeConvertable, IFlowSession, ICanBePacked
    {
        /// <summary>
        /// The array is always replaced as a whole, never edited in place. Lookups by domain take
        /// the first match.
        /// </summary>
        private SharedExternalCredential[] externalCredentials;

        internal FlowSession(SharedSession sharedSession, FlowServerContact serverContact, IEnumerable<SharedExternalCredential> externalCredentials)
        {
            // Credentials are checked before the other arguments, so a call with several nulls
            // reports this one.
            if (externalCredentials == null)
            {
                throw new ArgumentNullException(nameof(externalCredentials));
            }

            SharedSession = sharedSession ?? throw new ArgumentNullException(nameof(sharedSession));
            FlowServerContact = serverContact ?? throw new ArgumentNullException(nameof(serverContact));
            // ToArray copies the sequence, so later changes to the caller's collection do not
            // reach the session.
            this.externalCredentials = externalCredentials.ToArray();
            // LanguageCode reads SharedSession and, when that code is empty, FlowClient through
            // FlowServerContact. Both must therefore be assigned before this line.
            Translations = new Translations(LanguageCode);
            ActiveTheme = SharedTheme.DefaultTheme;
        }

        public SharedSession SharedSession { get; private set; }
        /// <summary>
        /// Null until the parameterless SetSensitiveSession runs. Its presence alone switches Pack
        /// and WriteToJson into the mode that strips sensitive fields.
        /// </summary>
        private SharedSensitiveSession sharedSensitiveSession;

        public SharedSensitiveSession GetSharedSensitiveSession()
        {
            return sharedSensitiveSession;
        }

        /// <summary>
        /// Keeps the session's code and the translation table in step. Setting
        /// SharedSession.LanguageCode alone would leave translations in the old language.
        /// </summary>
        public void ChangeUserLanguageCode(string languageCode)
        {
            SharedSession.LanguageCode = languageCode;
            Translations.ChangeLanguageCode(languageCode);
        }

        /// <summary>
        /// Copies a snapshot back into the live session. The connector list is copied with ToList,
        /// so the session and the snapshot do not share a list afterwards. ToList throws if the
        /// snapshot's connector or credential collection is null.
        /// </summary>
        public void SetSensitiveSession(SharedSensitiveSession sensitiveSession)
        {
            SharedSession.Login = sensitiveSession.Login;
            SharedSession.SittingKey = sensitiveSession.SittingKey;
            SharedSession.SessionKey = sensitiveSession.SessionKey;
            SharedSession.BasicUser = sensitiveSession.BasicUser;
            SharedSession.BasicPass = sensitiveSession.BasicPass;
            SharedSession.ConnectorAuthenticationInfos = sensitiveSession.ConnectorAuthenticationInfos.ToList();
            externalCredentials = sensitiveSession.ExternalCredentials.ToArray();
            OpenIdAuthenticationInfo = sensitiveSession.OpenIdAuthenticationInfoOrNull;
            OpenIdConfiguration = sensitiveSession.OpenIdConfigurationOrNull;
        }

        /// <summary>
        /// Snapshots the current sensitive values. Take the snapshot before Pack when those values
        /// must survive, because PackSecure blanks them on the live session and only the snapshot
        /// keeps them.
        /// </summary>
        public void SetSensitiveSession()
        {
            sharedSensitiveSession = new SharedSensitiveSession()
            {
                Login = Login,
                BasicUser = BasicUser,
                BasicPass = BasicPass,
                ConnectorAuthenticationInfos = ConnectorAuthenticationInfos.ToList(),
                ExternalCredentials = ExternalCredentials.ToList(),
                OpenIdAuthenticationInfoOrNull = OpenIdAuthenticationInfo,
                OpenIdConfigurationOrNull = OpenIdConfiguration,
                SessionKey = SessionKey,
                SittingKey = SittingKey,
            };
        }

        public SharedTheme ActiveTheme { get; private set; }

        public string Login => SharedSession.Login;
        public string BasicUser => SharedSession.BasicUser;
        public string BasicPass => SharedSession.BasicPass;
        internal List<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos => SharedSession.ConnectorAuthenticationInfos;

        public string Culture => SharedSession.Culture;
        public string UserFullName => SharedSession.UserFullName;

        public void SetOpenIdAuthenticationInfo(SharedOpenIdAuthenticationInfo authenticationInfos)
        {
            OpenIdAuthenticationInfo = authenticationInfos;
        }

        public void SetOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration)
        {
            OpenIdConfiguration = openIdConfiguration;
        }

        public FlowServerContact FlowServerContact { get; }
        public FlowClient FlowClient => FlowServerContact.FlowClient;

        /// <summary>
        ///     Tests if the server is equal or newer than the given version
        /// </summary>
        public bool IsServerAtLeast(int versionFirstPosition, int versionSecondPosition, int versionThirdPosition)
        {
            // Only major, minor and build are compared; revision is ignored. Example with a server
            // at 5.2.1: (5,3,0) gives false because minor 2 is below 3, (4,9,9) gives true because
            // major 5 is above 4, and (5,2,1) gives true.
            var majors = FlowServerContact.NcAssemblyVersion.Major;
            var minors = FlowServerContact.NcAssemblyVersion.Minor;
            var builds = FlowServerContact.NcAssemblyVersion.Build;

            return VersionCompare(majors, versionFirstPosition, () =>
                VersionCompare(minors, versionSecondPosition, () => builds >= versionThirdPosition));
        }

        /// <summary>
        /// A strictly higher position returns true without looking further. The next position is
        /// consulted only on a tie.
        /// </summary>
        private bool VersionCompare(int version, int least, Func<bool> nextPositionCompare)
        {
            if (version > least) return true;
            return version == least && nextPositionCompare.Invoke();
        }

        public string LanguageCode
        {
            get
            {
                // A null or empty session code falls back to the client-wide code.
                if (!string.IsNullOrEmpty(SharedSession.LanguageCode))
                    return SharedSession.LanguageCode;
                return FlowClient.LanguageCode;
            }
        }

        public Dictionary<Guid, List<SharedCustomProperty>> AllGlobalCustomProperties => SharedSession.AllGlobalCustomProperties;
        public List<SharedCustomProperty> EnvironmentCustomProperties => SharedSession.CustomProperties;
        public Dictionary<Guid, List<SharedCustomUserProperty>> AllUserCustomProperties => SharedSession.AllUserCustomProperties;
        public List<SharedCustomUserProperty> EnvironmentCustomUserProperties => SharedSession.CustomUserProperties;
        /// <summary>
        /// Falls back to Roles when AllUserRoles is null.
        /// </summary>
        public List<string> AllUserRoles => SharedSession.AllUserRoles ?? SharedSession.Roles;
        public Dictionary<Guid, List<SharedRoleTree>> AllRoleTrees => SharedSession.AllRoleTrees;
        public List<SharedRoleTree> EnvironmentRolesTrees => SharedSession.RoleTrees;
        public List<SharedPublicUserInformation> PublicUserInformation => SharedSession.PublicUserInformation;
        public SharedUserOptions UserOptions => SharedSession.UserOptions;
        public List<SharedSystemUser> SystemUsers => SharedSession.SystemUsers;

        public bool HasValidAuthentication(string instance, SharedClientAuthDefinitionType authType)
        {
            // Matches on both instance name and auth type, and only the first match counts.
            var bsConInfo = ConnectorAuthenticationInfos.FirstOrDefault(c => c.ConnectorInstanceName == instance && c.AuthDefinitionType == authType);

            // Valid means an entry exists whose expiry is strictly later than local DateTime.Now.
            // A missing expiry counts as invalid, and so does an expiry equal to the current time.
            if (bsConInfo == null || bsConInfo.ExpireTime == null ||
                (bsConInfo.ExpireTime != null && bsConInfo.ExpireTime <= DateTime.Now))
                return false;
            return true;
        }

        public bool HasAuthentication(string instance, SharedClientAuthDefinitionType authType)
        {
            // Same match as HasValidAuthentication, but expiry is ignored, so an expired entry
            // still counts.
            var bsConInfo = ConnectorAuthenticationInfos.FirstOrDefault(c => c.ConnectorInstanceName == instance && c.AuthDefinitionType == authType);

            if (bsConInfo == null)
            {
                return false;
            }

            return true;
        }

        public SharedConnectorAuthenticationInfo GetAuthenticationInfoOrNull(string instance)
        {
            return ConnectorAuthenticationInfos.FirstOrDefault(c => c.ConnectorInstanceName == instance);
        }

        /// <summary>
        /// Entries are keyed by instance name alone, whatever their auth type. Adding replaces the
        /// first existing entry for that instance, so an entry of another type for the same
        /// instance is dropped.
        /// </summary>
        public void AddAuthentication(SharedConnectorAuthenticationInfo authenticationInfo)
        {
            var oldSharedAuthenticationInfo = GetAuthenticationInfoOrNull(authenticationInfo.ConnectorInstanceName);
            if (oldSharedAuthenticationInfo != null)
            {
                ConnectorAuthenticationInfos.Remove(oldSharedAuthenticationInfo);
            }

            ConnectorAuthenticationInfos.Add(authenticationInfo);
        }

        /// <summary>
        /// Removes only the first entry for the instance and does nothing when there is none.
        /// </summary>
        public void RemoveAuthentication(string instance)
        {
            var authenticationInfo = GetAuthenticationInfoOrNull(instance);

            if (authenticationInfo != null)
            {
                ConnectorAuthenticationInfos.Remove(authenticationInfo);
            }
        }

        public string GetExternalSystemPasswordOrNull(string domain)
        {
            // Returns the password of the first credential whose domain matches. The result is
            // null when no credential matches or when its password is null.
            var externalCredential = externalCredentials.FirstOrDefault(c => c.Domain == domain);

            return externalCredential?.Password;
        }

        /// <summary>
        /// Used primarily when generating a session and restoring from a packed session.
        /// Determines if the external credential data is encrypted or not.
        /// </summary>
        public bool IsExternalCredentialEncrypted(string domain)
        {
            // Returns false when no credential has the domain, so an unknown domain reads as
            // unencrypted.
            return externalCredentials.FirstOrDefault(c => c.Domain == domain)?.Encrypted ?? false;
        }

        public IEnumerable<SharedExternalCredential> ExternalCredentials => externalCredentials;

        public ServerErrorTranslationBus<IAuthenticationServer> CreateAuthenticationBus()
        {
            // Each call builds a new bus over the client's authenticator that translates server
            // errors with this session's table.
            return new ServerErrorTranslationBus<IAuthenticationServer>(FlowClient.Authenticator, Translations);
        }

        public Guid SittingKey => SharedSession.SittingKey;
        public Guid SessionId => SessionKey;
        public FlowClient Client => FlowClient;

        /// <summary>
        /// Asks the server to restore this session's sitting and takes over the restored session;
        /// a refusal or network failure is thrown as a FailureException.
        /// </summary>
        public async Task TryRestoreSession()
        {
            try
            {
                // Replaces the whole SharedSession reference, so every pass-through property now
                // reads from the restored session. The external credentials, OpenID data and theme
                // are not touched.
                SharedSession = (await FlowServerContact.RestoreSession(SittingKey.ToString())).SharedSession;
            }
            catch (Exception ex) when (ex is FlowClientUserMessageException || ex is SessionException)
            {
                throw new FailureException(ex.Message, ex);
            }
        }

        public Guid SessionKey => SharedSession.SessionKey;
        public Translations Translations { get; }
        public bool IsPublic => SharedSession.IsPublic;
        public SharedAccessLevel AccessLevel => SharedSession.AccessLevel;

        public void SetActiveTheme(SharedTheme sharedTheme)
        {
            // Null falls back to the default theme, matching the value the constructor starts
            // with.
            ActiveTheme = sharedTheme ?? SharedTheme.DefaultTheme;
        }

        public SharedUltimateOpenIdConfiguration OpenIdConfiguration { get; private set; }
        public SharedOpenIdAuthenticationInfo OpenIdAuthenticationInfo { get; private set; }

        /// <summary>
        /// Does the same as SetSensitiveSession(snapshot), except that ConnectorAuthenticationInfos
        /// are left as they are.
        /// </summary>
        public void SetBackSensitiveSessionInfo(SharedSensitiveSession sensitiveSession)
        {
            SharedSession.Login = sensitiveSession.Login;
            SharedSession.BasicUser = sensitiveSession.BasicUser;
            SharedSession.BasicPass = sensitiveSession.BasicPass;
            SharedSession.SittingKey = sensitiveSession.SittingKey;
            SharedSession.SessionKey = sensitiveSession.SessionKey;
            externalCredentials = sensitiveSession.ExternalCredentials.ToArray();
            OpenIdAuthenticationInfo = sensitiveSession.OpenIdAuthenticationInfoOrNull;
            OpenIdConfiguration = sensitiveSession.OpenIdConfigurationOrNull;
        }

        #region Pack

        /// <summary>
        /// Unlike WriteToJson, this blanks the sensitive fields on the live SharedSession and
        /// empties the live credential array before packing, so the session itself loses them. The
        /// packed OpenID slots are new, empty PackedObject instances.
        /// </summary>
        private PackingContainer PackSecure(PackingContext packingContext)
        {
            SharedSession.Login = string.Empty;
            SharedSession.SittingKey = Guid.Empty;
            SharedSession.SessionKey = Guid.Empty;
            SharedSession.BasicUser = string.Empty;
            SharedSession.BasicPass = string.Empty;
            externalCredentials = Array.Empty<SharedExternalCredential>();

            return new PackedFlowSession()
            {
                Session = SharedSession,
                ActiveTheme = ActiveTheme,
                ExternalCredentials = externalCredentials.ToList(),
                OpenIdAuthenticationInfo = new PackedObject<SharedOpenIdAuthenticationInfo>(),
                OpenIdConfiguration = new PackedObject<SharedUltimateOpenIdConfiguration>(),
            };
        }

        /// <summary>
        /// The stripping path is chosen only by whether a snapshot exists.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            if (sharedSensitiveSession != null)
            {
                return PackSecure(packingContext);
            }

            // Without a snapshot, the live session object and its OpenID data are packed as they
            // are.
            return new PackedFlowSession()
            {
                Session = SharedSession,
                ActiveTheme = ActiveTheme,
                ExternalCredentials = externalCredentials.ToList(),
                OpenIdAuthenticationInfo = OpenIdAuthenticationInfo,
                OpenIdConfiguration = OpenIdConfiguration,
            };
        }

        #endregion

        #region Json Serialization

        internal void WriteToJson(IJsonWriter writer, PackingContext context)
        {
            // The version tag comes first; ReadFromJson uses it to choose how to read the OpenID
            // entries.
            writer.WriteVersionTag(FlowSessionTypeConverter.VERSION);

            // In secure mode the output is stripped, but unlike PackSecure the live session keeps
            // its values.
            var secure = sharedSensitiveSession != null;

            // Entries must stay in the order ReadFromJson reads them: session, theme, credentials,
            // OpenID info, OpenID configuration.
            writer.WriteSerializedObject(FlowSessionTypeConverter.FLOW_SESSION_NAME, CopySharedSession(secure), context);
            writer.WriteSerializedObject(FlowSessionTypeConverter.ACTIVE_THEME_NAME, ActiveTheme, context);
            writer.WriteSerializedObject(FlowSessionTypeConverter.EXTERNAL_CREDENTIALS_NAME, secure ? new List<SharedExternalCredential>() : externalCredentials.ToList(), context);
            writer.WriteSerializedObject(FlowSessionTypeConverter.OPEN_ID_AUTHENTICATIONS_NAME, secure ? null : OpenIdAuthenticationInfo, context);
            writer.WriteSerializedObject(FlowSessionTypeConverter.OPEN_ID_CONFIGURATIONS_NAME, secure ? null : OpenIdConfiguration, context);
        }

        /// <summary>
        /// Shallow copy: collection and object properties are shared with the live session by
        /// reference. Only login, keys and basic credentials are blanked on request. Connector
        /// entries are never written, since the copy always gets an empty list.
        /// </summary>
        private SharedSession CopySharedSession(bool excludeSensitiveData)
        {
            return new SharedSession
            {
                AccessLevel = SharedSession.AccessLevel,
                AdSynced = SharedSession.AdSynced,
                AllGlobalCustomProperties = SharedSession.AllGlobalCustomProperties,
                AllRoleTrees = SharedSession.AllRoleTrees,
                AllUserCustomProperties = SharedSession.AllUserCustomProperties,
                AllUserRoles = SharedSession.AllUserRoles,
                Culture = SharedSession.Culture,
                CustomProperties = SharedSession.CustomProperties,
                CustomUserProperties = SharedSession.CustomUserProperties,
                IsPublic = SharedSession.IsPublic,
                LanguageCode = SharedSession.LanguageCode,
                Login = excludeSensitiveData ? string.Empty : SharedSession.Login,
                PublicUserInformation = SharedSession.PublicUserInformation,
                Roles = SharedSession.Roles,
                RoleTrees = SharedSession.RoleTrees,
                SessionKey = excludeSensitiveData ? Guid.Empty : SharedSession.SessionKey,
                SittingKey = excludeSensitiveData ? Guid.Empty : SharedSession.SittingKey,
                SystemUsers = SharedSession.SystemUsers,
                UserFullName = SharedSession.UserFullName,
                UserOptions = SharedSession.UserOptions,
                BasicUser = excludeSensitiveData ? string.Empty : SharedSession.BasicUser,
                BasicPass = excludeSensitiveData ? string.Empty : SharedSession.BasicPass,
                ConnectorAuthenticationInfos = new List<SharedConnectorAuthenticationInfo>(), // should always be re-created anyway
            };
        }

        internal static FlowSession ReadFromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            var sharedSession = reader.ReadSerializedObject<SharedSession>(FlowSessionTypeConverter.FLOW_SESSION_NAME, context);
            var activeTheme = reader.ReadSerializedObject<SharedTheme>(FlowSessionTypeConverter.ACTIVE_THEME_NAME, context);
            var readOnlyCredentials = reader.ReadSerializedObject<List<SharedExternalCredential>>(FlowSessionTypeConverter.EXTERNAL_CREDENTIALS_NAME, context);
            // A missing credential list becomes empty, because the constructor throws on null.
            var externalCredentials = readOnlyCredentials ?? Enumerable.Empty<SharedExternalCredential>();

            // The server contact is taken from the packing context with Peek, so one must be there
            // before reading. The constructor throws if the contact or the session is null.
            var session = new FlowSession(sharedSession, context.Peek<FlowServerContact>(), externalCredentials);

            // Version 1 streams stored both OpenID entries as lists. They are read and discarded,
            // so such sessions start with no OpenID data.
            if (version == 1)
            {
                reader.ReadSerializedObject<List<SharedOpenIdAuthenticationInfo>>(FlowSessionTypeConverter.OPEN_ID_AUTHENTICATIONS_NAME, context);
                reader.ReadSerializedObject<List<SharedOpenIdConfiguration>>(FlowSessionTypeConverter.OPEN_ID_CONFIGURATIONS_NAME, context);
            }
            else
            {
                session.OpenIdAuthenticationInfo = reader.ReadSerializedObject<SharedOpenIdAuthenticationInfo>(FlowSessionTypeConverter.OPEN_ID_AUTHENTICATIONS_NAME, context);
                session.OpenIdConfiguration = reader.ReadSerializedObject<SharedUltimateOpenIdConfiguration>(FlowSessionTypeConverter.OPEN_ID_CONFIGURATIONS_NAME, context);
            }

            // A null theme from the stream becomes the default theme.
            session.SetActiveTheme(activeTheme);
            return session;
        }

        #endregion
    }
}
