/*
 * Holds the client's view of one signed-in session: it wraps a SharedSession from the server, the
 * server contact, external credentials, OpenID data, translations and the active theme, and
 * exposes most session values as read-through properties. Login, keys, credentials and OpenID data
 * can be captured into a SharedSensitiveSession with SetSensitiveSession(). Once that capture
 * exists, Pack clears Login, SittingKey, SessionKey and the credentials on the live session before
 * packing it, and SetBackSensitiveSessionInfo copies values back from a given
 * SharedSensitiveSession. Version checks and language resolution go through FlowServerContact and
 * its FlowClient, so the contact must be set before Translations is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Administration.Messages;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Packed;
using System.Xml.Linq;

namespace ElbeRix.Flow.Client
{
    public class FlowSession : ICanBePacked
    {
        private List<SharedOpenIdAuthenticationInfo> openIdAuthenticationInfos = new List<SharedOpenIdAuthenticationInfo>();
        private List<SharedOpenIdConfiguration> openIdConfigurations = new List<SharedOpenIdConfiguration>();
        private SharedSession sharedSession;
        private SharedSensitiveSession sharedSensitiveSession;
        private SharedTheme activeTheme;
        private SharedExternalCredential[] externalCredentials;
        private FlowServerContact _flowServerContact;
        private Translations _translations;

        /// <summary>
        /// Requires all three arguments, and a null one throws ArgumentNullException before any
        /// field is set. FlowServerContact is assigned before Translations because LanguageCode may
        /// fall back to FlowServerContact.FlowClient, and the translations XML comes from the
        /// contact's ServerInfo.
        /// </summary>
        internal FlowSession(SharedSession sharedSession, FlowServerContact serverContact, IEnumerable<SharedExternalCredential> externalCredentials)
        {
            if (sharedSession == null)
                throw new ArgumentNullException("sharedSession");
            if (serverContact == null)
                throw new ArgumentNullException("serverContact");
            if (externalCredentials == null)
                throw new ArgumentNullException("externalCredentials");

            this.sharedSession = sharedSession;
            FlowServerContact = serverContact;
            this.externalCredentials = externalCredentials.ToArray();

            Translations = new Translations(XDocument.Parse(serverContact.ServerInfo.TranslationsXml), LanguageCode);
            activeTheme = SharedTheme.DefaultTheme;
        }

        /// <summary>
        /// Runs the same null checks as the other constructor, and a null sensitiveSession gives
        /// the same result as that constructor. A non-null one is kept as the stored snapshot, so a
        /// later Pack takes the secure path; its Login, SessionKey and SittingKey are also written
        /// into sharedSession, and its OpenID lists are taken over.
        /// </summary>
        internal FlowSession(SharedSession sharedSession, SharedSensitiveSession sensitiveSession, FlowServerContact serverContact, IEnumerable<SharedExternalCredential> externalCredentials)
        {
            if (sharedSession == null)
                throw new ArgumentNullException("sharedSession");
            if (serverContact == null)
                throw new ArgumentNullException("serverContact");
            if (externalCredentials == null)
                throw new ArgumentNullException("externalCredentials");

            if (sensitiveSession == null)
            {
                this.sharedSession = sharedSession;
                FlowServerContact = serverContact;
                this.externalCredentials = externalCredentials.ToArray();

                Translations = new Translations(XDocument.Parse(serverContact.ServerInfo.TranslationsXml), LanguageCode);
                activeTheme = SharedTheme.DefaultTheme;
            }
            else
            {
                this.sharedSensitiveSession = sensitiveSession;
                sharedSession.Login = sensitiveSession.Login;
                sharedSession.SessionKey = sensitiveSession.SessionKey;
                sharedSession.SittingKey = sensitiveSession.SittingKey;
                this.externalCredentials = sensitiveSession.ExternalCredentials.ToArray();
                this.openIdAuthenticationInfos = sensitiveSession.OpenIdAuthenticationInfos;
                this.openIdConfigurations = sensitiveSession.OpenIdConfigurations;
                this.sharedSession = sharedSession;
                FlowServerContact = serverContact;
                this.externalCredentials = externalCredentials.ToArray();

                Translations = new Translations(XDocument.Parse(serverContact.ServerInfo.TranslationsXml), LanguageCode);
                activeTheme = SharedTheme.DefaultTheme;
            }
        }

        public SharedSession SharedSession { get { return sharedSession; } }

        private SharedSensitiveSession SharedSensitiveSession { get { return sharedSensitiveSession; } }

        /// <summary>
        /// Returns the snapshot set by the constructor or by SetSensitiveSession(), or null when
        /// neither has supplied one.
        /// </summary>
        public SharedSensitiveSession GetSharedSensitiveSession()
        {
            return SharedSensitiveSession;
        }

        /// <summary>
        /// Copies login, keys, credentials and OpenID lists from the given object into the live
        /// session, but does not store the object itself, so it does not switch Pack to the secure
        /// path. The OpenID lists are taken by reference, and a null argument throws
        /// NullReferenceException on the first line.
        /// </summary>
        public void SetSensitiveSession(SharedSensitiveSession sensitiveSession)
        {
            sharedSession.Login = sensitiveSession.Login;
            sharedSession.SittingKey = sensitiveSession.SittingKey;
            sharedSession.SessionKey = sensitiveSession.SessionKey;
            externalCredentials = sensitiveSession.ExternalCredentials.ToArray();
            openIdAuthenticationInfos = sensitiveSession.OpenIdAuthenticationInfos;
            openIdConfigurations = sensitiveSession.OpenIdConfigurations;
        }
	
        /// <summary>
        /// Captures the current login, keys, credentials and OpenID data into a new
        /// SharedSensitiveSession. The ToList calls copy each sequence, so the snapshot keeps its
        /// entries after PackSecure replaces externalCredentials with an empty array. After this
        /// call Pack takes the secure path.
        /// </summary>
        public void SetSensitiveSession()
        {
	        this.sharedSensitiveSession = new SharedSensitiveSession
	        {
		        Login = Login,
		        ExternalCredentials = ExternalCredentials.ToList(),
		        OpenIdAuthenticationInfos = OpenIdAuthenticationInfos.ToList(),
                OpenIdConfigurations = OpenIdConfigurations.ToList(),
                SessionKey = SessionKey,
		        SittingKey = SittingKey
	        };
        }

        public SharedTheme ActiveTheme { get { return activeTheme; } }

        public string Login { get { return sharedSession.Login; } }

        public string Culture { get { return sharedSession.Culture; } }

        public string UserFullName { get { return sharedSession.UserFullName; } }

        public FlowServerContact FlowServerContact { get => _flowServerContact; private set => _flowServerContact = value; }

        public FlowClient FlowClient { get { return FlowServerContact.FlowClient; } }

        /// <summary>
        /// Compares the server's NcAssemblyVersion position by position and moves to the next
        /// position only when the current ones are equal. For a server at 5.2.7: asking 5.2.3 gives
        /// true through Build 7 &gt;= 3; asking 5.3.0 gives false because Minor 2 &lt; 3; asking
        /// 4.9.9 gives true from Major alone.
        /// </summary>
        public bool IsServerAtLeast(int versionFirstPosition, int versionSecondPostiion, int versionThirdPosition)
        {
            int version = FlowServerContact.NcAssemblyVersion.Major;
            return VersionCompare(version, versionFirstPosition, () =>
            {
                version = FlowServerContact.NcAssemblyVersion.Minor;
                return VersionCompare(version, versionSecondPostiion, () =>
                {
                    return FlowServerContact.NcAssemblyVersion.Build >= versionThirdPosition;
                });
            });
        }

        /// <summary>
        /// Returns true when version is above least and false when below; it calls
        /// nextPositionCompare only on a tie, so the lambdas for lower positions run lazily.
        /// </summary>
        private bool VersionCompare(int version, int least, Func<bool> nextPositionCompare)
        {
            if (version > least)
                return true;
            else if (version == least)
                return nextPositionCompare();
            else
                return false;
        }

        /// <summary>
        /// Uses the session's own language code unless it is null or empty, and then falls back to
        /// the FlowClient's; both constructors read this to build Translations.
        /// </summary>
        public string LanguageCode
        {
            get
            {
                return string.IsNullOrEmpty(sharedSession.LanguageCode) ? FlowClient.LanguageCode : sharedSession.LanguageCode;
            }
        }

        public Dictionary<Guid, List<SharedCustomProperty>> AllGlobalCustomProperties { get { return sharedSession.AllGlobalCustomProperties; } }

        public List<SharedCustomProperty> EnvironmentCustomProperties { get { return sharedSession.CustomProperties; } }

        public Dictionary<Guid, List<SharedCustomUserProperty>> AllUserCustomProperties { get { return sharedSession.AllUserCustomProperties; } }

        public List<SharedCustomUserProperty> EnvironmentCustomUserProperties { get { return sharedSession.CustomUserProperties; } }

        /// <summary>
        /// Falls back to the environment role list only when AllUserRoles is null; an empty list is
        /// not treated as missing.
        /// </summary>
        public List<string> AllUserRoles { get { return sharedSession.AllUserRoles ?? sharedSession.Roles; } }

        public Dictionary<Guid, List<SharedRoleTree>> AllRoleTrees { get { return sharedSession.AllRoleTrees; } }

        public List<SharedRoleTree> EnvironmentRolesTrees { get { return sharedSession.RoleTrees; } }

        public List<SharedPublicUserInformation> PublicUserInformation { get { return sharedSession.PublicUserInformation; } }
        public SharedUserOptions UserOptions { get { return sharedSession.UserOptions; } }
        public List<SharedSystemUser> SystemUsers { get { return sharedSession.SystemUsers; } }

        /// <summary>
        /// Matches Domain by exact string equality. With duplicate domains the first credential
        /// wins, and no match returns null. The array is searched twice: once for the check and
        /// once for the password.
        /// </summary>
        public string GetExternalSystemPasswordOrNull(string domain)
        {
            return externalCredentials.FirstOrDefault(c => c.Domain == domain) != null ? externalCredentials.FirstOrDefault(c => c.Domain == domain).Password : null;
        }

        public IEnumerable<SharedExternalCredential> ExternalCredentials { get { return externalCredentials; } }

        /// <summary>
        /// Each call builds a new bus over the client's Authenticator and passes it this session's
        /// Translations.
        /// </summary>
        public ServerErrorTranslationBus<IAuthenticationServer> CreateAuthenticationBus()
        {
            return new ServerErrorTranslationBus<IAuthenticationServer>(FlowClient.Authenticator, Translations);
        }

        public Guid SittingKey { get { return sharedSession.SittingKey; } }
        public Guid SessionKey { get { return sharedSession.SessionKey; } }

        public Translations Translations { get => _translations; private set => _translations = value; }
        public bool IsPublic { get { return sharedSession.IsPublic; } }
        public SharedAccessLevel AccessLevel { get { return sharedSession.AccessLevel; } }

        /// <summary>
        /// A null theme resets to SharedTheme.DefaultTheme rather than storing null.
        /// </summary>
        public void SetActiveTheme(SharedTheme sharedTheme)
        {
            activeTheme = sharedTheme ?? SharedTheme.DefaultTheme;
        }

        public IEnumerable<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfos { get { return this.openIdAuthenticationInfos; } }

        /// <summary>
        /// A null argument is ignored and the current list is kept; otherwise the sequence is
        /// copied into a new list.
        /// </summary>
        public void SetOpenIdAuthenticationInfo(IEnumerable<SharedOpenIdAuthenticationInfo> openIdAuthenticationInfos)
        {
            if (openIdAuthenticationInfos != null)
                this.openIdAuthenticationInfos = openIdAuthenticationInfos.ToList();
        }

        /// <summary>
        /// Returns an empty sequence when the field is null, which happens when an applied
        /// sensitive session carried a null configuration list.
        /// </summary>
        public IEnumerable<SharedOpenIdConfiguration> OpenIdConfigurations { get { return this.openIdConfigurations ?? Enumerable.Empty<SharedOpenIdConfiguration>(); } }

        public void SetOpenIdConfigurations(IEnumerable<SharedOpenIdConfiguration> openIdConfigurations)
        {
            if (openIdConfigurations != null)
                this.openIdConfigurations = openIdConfigurations.ToList();
        }

        /// <summary>
        /// Copies login, keys, credentials and OpenID lists from the given object back into the
        /// live session, which undoes the clearing done by PackSecure. It copies the same fields as
        /// SetSensitiveSession(SharedSensitiveSession).
        /// </summary>
        public void SetBackSensitiveSessionInfo(SharedSensitiveSession sensitiveSession)
        {
            sharedSession.Login = sensitiveSession.Login;
            sharedSession.SittingKey = sensitiveSession.SittingKey;
            sharedSession.SessionKey = sensitiveSession.SessionKey;
            externalCredentials = sensitiveSession.ExternalCredentials.ToArray();
            openIdAuthenticationInfos = sensitiveSession.OpenIdAuthenticationInfos;
            openIdConfigurations = sensitiveSession.OpenIdConfigurations;
        }

        #region ICanBePacked Members

        /// <summary>
        /// Blanks Login and both keys on the live sharedSession and empties externalCredentials
        /// before packing. These changes stay on this instance after packing until
        /// SetBackSensitiveSessionInfo restores them. The OpenID fields are left untouched, but
        /// they are packed as freshly constructed PackedObject instances rather than from the
        /// current lists.
        /// </summary>
        private PackingContainer PackSecure(PackingContext packingContext)
        {
            sharedSession.Login = String.Empty;
            sharedSession.SittingKey = Guid.Empty;
            sharedSession.SessionKey = Guid.Empty;
            externalCredentials = new SharedExternalCredential[] { };

            return new PackedFlowSession
            {
                Session = sharedSession,
                ActiveTheme = activeTheme,
                ExternalCredentials = externalCredentials.ToList(),
                OpenIdAuthenticationInfos = new PackedObject<List<SharedOpenIdAuthenticationInfo>>(),
                OpenIdConfigurations = new PackedObject<List<SharedOpenIdConfiguration>>()
            };
        }

        /// <summary>
        /// Takes the secure path whenever a sensitive snapshot exists; otherwise it packs the live
        /// session, the theme, and ToList copies of the credential and OpenID lists.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            if(sharedSensitiveSession != null)
                return PackSecure(packingContext);
        
            return new PackedFlowSession
            {
                Session = sharedSession,
                ActiveTheme = activeTheme,
                ExternalCredentials = externalCredentials.ToList(),
                OpenIdAuthenticationInfos = OpenIdAuthenticationInfos.ToList(),
                OpenIdConfigurations = OpenIdConfigurations.ToList()
            };
        }

        #endregion
    }
}
