/*
 * Holds what the client knows about one server, taken from a SharedServerInfo, and opens login
 * sessions on it. Each login or restore method sends an authentication call through a
 * ServerErrorTranslationBus that uses this contact's translations, times it under a named
 * measurement, builds a FlowSession from the server's SharedSession, and sets that session's theme
 * before returning it. The server info object is shared with the packing code: Pack stores it, and
 * both packing constructors run it through UpgradeServerInfoVersion before the main constructor.
 * SetLanguages and the version upgrade change that object in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Coding.FeatureFlags;
using ElbeRix.Flow.Client.Packed;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
	public class FlowServerContact : ICanBePacked, ITypeConvertable
	{
		private readonly SharedServerInfo serverInfo;
		private readonly FlowClient client;
		private readonly Translations translations;

		public Translations TranslationsDictionary
		{
			get { return translations; }
		}

		public FlowServerContact(FlowClient client, SharedServerInfo serverInfo)
		{
			this.client = client;
			this.serverInfo = serverInfo;

			// Translations and ServerFeatures are built once here, so ServerFeatures does not
			// follow later changes to serverInfo.Features.
			translations = new Translations(client.LanguageCode);
			this.ServerFeatures = FeatureSet.FromString(serverInfo.Features);
		}

		/// <summary>
		/// Gets serverFeatures that current server supports
		/// </summary>
		public FeatureSet ServerFeatures { get; private set; }

		/// <summary>
		/// Only empty databases
		/// </summary>
		public async ValueTask CleanUpFromPreviousSessions()
		{
			IPreviousServerAddressStorage addressStorage = FlowClient.ClientContext.PreviousServerAddressStorage;
			// Storage is cleared only when the stored previous address differs from the current
			// one. The new address is stored last, so if a DeleteAll throws, the old address stays
			// and the cleanup runs again on the next call.
			if (!addressStorage.Get().ValueEquals(FlowClient.ServerAddress))
			{
				await FlowClient.ClientContext.WorkflowStorage.DeleteAll();
				await FlowClient.ClientContext.SessionStorage.DeleteAll();
				addressStorage.Put(FlowClient.ServerAddress);
			}
		}

		public bool HasOpenIdConfiguration
		{
			get { return serverInfo.OpenIdConfiguration?.IsActive ?? false; }
		}

		public bool SupportsUserNameAndPasswordLogin
		{
			get
			{
				// Cases: no OpenID configuration gives true; a configuration that is present but
				// inactive gives true; an active one gives the value of AllowUserPasswordLogin.
				// The HasOpenIdConfiguration test in the last clause always holds once the first
				// two are false.
				return serverInfo.OpenIdConfiguration == null || !serverInfo.OpenIdConfiguration.IsActive ||
				       (HasOpenIdConfiguration && serverInfo.OpenIdConfiguration.AllowUserPasswordLogin);
			}
		}

		public SharedUltimateOpenIdConfiguration OpenIdConfiguration
		{
			get { return serverInfo.OpenIdConfiguration; }
		}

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

		/// <summary>
		/// The projection is lazy, so each enumeration reads the current serverInfo.Languages,
		/// including a list set later by SetLanguages.
		/// </summary>
		public System.Collections.Generic.IEnumerable<string> LanguageCodes => Languages.Select( ( l ) => {
			return l.Code;
		} );

		public System.Collections.Generic.IEnumerable<SharedLanguage> Languages => serverInfo.Languages;

		public string InstallationName
		{
			get { return serverInfo.InstallationName; }
		}

		public SharedAssemblyVersion NcAssemblyVersion => ServerInfo.NcAssemblyVersion;

		public Task<SharedRequiredCredentialCollection> GetRequiredExternalCredentials( string userName )
		{
			var bus = new ServerErrorTranslationBus<IAuthenticationServer>( client.Authenticator, translations );
			// The task is returned without awaiting, so a failed call surfaces to the caller when
			// it awaits.
			return RootTimeMeasurement.MeasureAsync( "GET_EXTERNAL_CREDENTIALS", ( measurement ) => bus.CallAsync( ( auth, measure ) =>
				auth.GetExternalCredentialsInfo( userName, FlowClient.ClientContext.ClientType ), measurement ) );
		}

		public async Task<FlowSession> StartSessionWithOpenId( string idToken )
		{
			var bus = new ServerErrorTranslationBus<IAuthenticationServer>( client.Authenticator, translations );
			FlowSession flowSession = await RootTimeMeasurement.MeasureAsync( "START_SESSION", async ( measurement ) =>
			{
				var response =
					await bus.CallAsync( ( auth, measure ) => auth.LogInWithOpenid( idToken, FlowClient.ClientContext.DeviceId,
						FlowClient.ClientContext.DeviceName, FlowClient.ClientContext.ClientType ), measurement );

				// An OpenID login without external credentials gives the session an empty list
				// instead of merging anything from the response.
				return new FlowSession( response, this, Enumerable.Empty<SharedExternalCredential>() );
			} );

			await SetActiveTheme( flowSession );
			return flowSession;
		}

		public async Task<FlowSession> StartSessionWithOpenIdAndExternalCredentials( string idToken,
			System.Collections.Generic.IEnumerable<SharedExternalCredential> credentials, string bearerToken = null )
		{
			var bus = new ServerErrorTranslationBus<IAuthenticationServer>( client.Authenticator, translations );
			FlowSession flowSession = await RootTimeMeasurement.MeasureAsync( "START_SESSION", async ( measurement ) =>
			{
				var response = await bus.CallAsync( ( auth, measure ) => auth.LogInWithOpenidWithExternalCredentials(
					FlowClient.ClientContext.DeviceId, FlowClient.ClientContext.DeviceName,
					FlowClient.ClientContext.ClientType,
					new SharedOpenIdFlowCredential
					{
						IdToken = idToken,
						FlowCredential =
							new SharedFlowCredential
							{
								ExternalCredentialInfos = credentials.ToList(),
								BearerToken = bearerToken
							}
					} ), measurement );
				// The session's credentials are the server's list merged with the caller's by
				// GetCredentials, which can throw after the server has already accepted the login.
				return new FlowSession( response,
					this,
					GetCredentials( response, credentials ) );
			} );

			await SetActiveTheme( flowSession );
			return flowSession;
		}

		public async Task<FlowSession> StartSession( string userName, string flowPassword,
			System.Collections.Generic.IEnumerable<SharedExternalCredential> credentials, string bearerToken = null )
		{
			var bus = new ServerErrorTranslationBus<IAuthenticationServer>( client.Authenticator, translations );
			FlowSession flowSession = await RootTimeMeasurement.MeasureAsync( "START_SESSION", async ( measurement ) =>
			{
				var response = await bus.CallAsync( ( auth, measure ) => auth.LogIn( userName, FlowClient.ClientContext.DeviceId,
					FlowClient.ClientContext.DeviceName, FlowClient.ClientContext.ClientType,
					new SharedFlowCredential
					{
						FlowPassword = flowPassword,
						ExternalCredentialInfos = credentials.ToList(),
						BearerToken = bearerToken
					}, false ), measurement );

				return new FlowSession( response,
					this,
					GetCredentials( response, credentials ) );
			} );
			await SetActiveTheme( flowSession );
			return flowSession;
		}

		/// <summary>
		/// The result starts from the server's credentials, or an empty list if the server sent
		/// none. When the server sent a list, the caller's credentials are appended to that same
		/// list object. A caller credential is added only if no entry has the same Domain, so
		/// server entries win on duplicates. For example, server [A] and caller [A, B] give server
		/// A plus caller B.
		/// </summary>
		private IEnumerable<SharedExternalCredential> GetCredentials( SharedSession session,
			IEnumerable<SharedExternalCredential> externalCredentials )
		{
			var result = session.ExternalCredentials ?? new List<SharedExternalCredential>();
			// With this setting the server's credentials are ignored entirely and the caller's
			// sequence is returned as given, with no encryption check.
			if ( FlowClient.ClientContext.EnforceNotEncryptExternalCredentials )
			{
				return externalCredentials;
			}

			foreach ( SharedExternalCredential credential in externalCredentials )
			{
				if ( result.All( c => c.Domain != credential.Domain ) )
				{
					result.Add( credential );
				}
			}

			// The check runs after the merge, so an unencrypted, non-empty password from either
			// source makes the login fail.
			if ( FlowClient.ClientContext.EnforceEncryptExternalCredentials
			     && result.Any( x => x.Encrypted == false && !string.IsNullOrEmpty( x.Password ) ) )
			{
				throw new Exception(
					"The server you are trying to login into is not up to date to support external credentials on this client." );
			}

			return result;
		}

		public async Task<FlowSession> RestoreSession( string sittingKey )
		{
			var bus = new ServerErrorTranslationBus<IAuthenticationServer>( client.Authenticator, translations );
			SharedSession session = await RootTimeMeasurement.MeasureAsync( "RESTORE_SESSION", ( measurement ) =>
				bus.CallAsync( ( auth, measure ) => auth.RestoreSession( new Guid( sittingKey ) ), measurement ) );
			// A restored session starts with no external credentials.
			var flowSession = new FlowSession( session, this, new List<SharedExternalCredential>() );

			await SetActiveTheme( flowSession );
			return flowSession;
		}

		private async Task SetActiveTheme( IFlowSession flowSession )
		{
			// Mobile clients return here without setting any theme on the session.
			if ( flowSession.FlowClient.ClientContext.ClientType == SharedClientType.MobileClientNEXT ||
			     flowSession.FlowClient.ClientContext.ClientType == SharedClientType.MobileClient )
			{
				return;
			}

			// Only servers at version 6.6.0 or newer are asked for their active theme; older
			// servers get the default theme.
			if ( flowSession.IsServerAtLeast( 6, 6, 0 ) )
			{
				var brandingSession = new BrandingPortableSession( flowSession );
				SharedTheme activeTheme = await brandingSession.GetActiveTheme();
				flowSession.SetActiveTheme( activeTheme );
			}
			else
			{
				flowSession.SetActiveTheme( SharedTheme.DefaultTheme );
			}
		}

		public SharedServerInfo ServerInfo
		{
			get { return serverInfo; }
		}

		public PackingContainer Pack( PackingContext packingContext )
		{
			// Only the server info is packed. The client is not stored and is taken from the
			// packing context with Peek when the contact is unpacked.
			return new PackedFlowServerContact
			{
				ServerInfo = (PackedObject<SharedServerInfo>)serverInfo
			};
		}

		public FlowServerContact( PackedFlowServerContact packed, PackingContext packingContext )
			: this( packingContext.Peek<FlowClient>(), UpgradeServerInfoVersion( packed.ServerInfo ) )
		{
		}

		public FlowServerContact( SharedServerInfo serverInfo, PackingContext context )
			: this( context.Peek<FlowClient>(), UpgradeServerInfoVersion( serverInfo ) )
		{
		}

		public void SetLanguages( System.Collections.Generic.IReadOnlyList<SharedLanguage> languages )
		{
			// ToList copies the sequence, so later changes to the caller's list do not reach the
			// shared server info.
			serverInfo.Languages = languages.ToList();
		}

		private static SharedServerInfo UpgradeServerInfoVersion( SharedServerInfo serverInfo )
		{
			// Server info that carries no assembly version is treated as version 6.0.0.0. The
			// passed object is changed in place and returned as the same instance.
			if ( serverInfo.NcAssemblyVersion == null )
			{
				serverInfo.NcAssemblyVersion = new SharedAssemblyVersion { Major = 6, Minor = 0, Build = 0, Revision = 0 };
			}

			return serverInfo;
		}
	}
}
