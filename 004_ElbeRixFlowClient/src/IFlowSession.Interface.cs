namespace ElbeRix.Flow.Client
{
	using Remote;
	using Communication.Interfaces;
	using Framework.Communication;
	using Framework.Serialization;
	using ElbeRix.Flow.Strings;
	using System;
	using System.Collections.Generic;
	using Communication.DC;
	using Communication.DC.Administration;
    using Communication.DC.Administration.Branding;
	using Communication.DC.Authentication;
	using ElbeRix.Flow.Client.Sessions;
	using ElbeRix.Flow.Client;

	/// <summary>
	/// Active user session; it can be packed so it outlives a restart.
	/// </summary>
	public interface IFlowSession : ICanBePacked
	{
		/// <summary>
		/// Most members are read-only; state changes go only through the Set, Add and Remove
		/// methods below.
		/// </summary>
		SharedAccessLevel AccessLevel { get; }

		SharedTheme ActiveTheme { get; }

		/// <summary>
		/// Gets shared custom uiProperties of all users.
		/// </summary>
		Dictionary<Guid, List<SharedCustomProperty>> AllGlobalCustomProperties { get; }

		Dictionary<Guid, List<SharedRoleTree>> AllRoleTrees { get; }

		/// <summary>
		/// Gets the user specific properties of all users. The first key is for the user. Second is for the members.
		/// </summary>
		Dictionary<Guid, List<SharedCustomUserProperty>> AllUserCustomProperties { get; }

		List<string> AllUserRoles { get; }

		string Culture { get; }

		List<SharedCustomProperty> EnvironmentCustomProperties { get; }

		List<SharedCustomUserProperty> EnvironmentCustomUserProperties { get; }

		List<SharedRoleTree> EnvironmentRolesTrees { get; }

		IEnumerable<SharedExternalCredential> ExternalCredentials { get; }

        FlowClient FlowClient { get; }

		FlowServerContact FlowServerContact { get; }

		bool IsPublic { get; }

		string LanguageCode { get; }

		string Login { get; }

		SharedOpenIdAuthenticationInfo OpenIdAuthenticationInfo { get; }

        SharedUltimateOpenIdConfiguration OpenIdConfiguration { get; }

		List<SharedPublicUserInformation> PublicUserInformation { get; }

		/// <summary>
		/// The session key and sitting key are separate identifiers; SessionExceptionLevel treats
		/// the sitting as what becomes inactive or invalid.
		/// </summary>
		Guid SessionKey { get; }

		SharedSession SharedSession { get; }

		Guid SittingKey { get; }

		List<SharedSystemUser> SystemUsers { get; }

		Translations Translations { get; }

		string UserFullName { get; }

		SharedUserOptions UserOptions { get; }

		/// <summary>
		/// Basic credentials for servers that answer BasicAuthRequired.
		/// </summary>
		string BasicUser { get; }

		string BasicPass { get; }

		ServerErrorTranslationBus<IAuthenticationServer> CreateAuthenticationBus();

		/// <summary>
		/// Returns null when no password is stored for the domain.
		/// </summary>
		string GetExternalSystemPasswordOrNull(string domain);

		bool IsExternalCredentialEncrypted(string domain);

		/// <summary>
		/// The sensitive part is read and written apart from the main session, matching
		/// PackedSensitiveFlowSession.
		/// </summary>
		SharedSensitiveSession GetSharedSensitiveSession();

		/// <summary>
		/// Compares against the server version, position by position; for example, 3, 2, 0 asks for
		/// 3.2.0 or newer.
		/// </summary>
		bool IsServerAtLeast(int versionFirstPosition, int versionSecondPosition, int versionThirdPosition);

		/// <summary>
		/// Builds a container such as PackedFlowSession for storage.
		/// </summary>
		PackingContainer Pack(PackingContext packingContext);

		void SetActiveTheme(SharedTheme sharedTheme);

		/// <summary>
		/// Restores sensitive data that was taken out earlier, for example after unpacking
		/// PackedSensitiveFlowSession.
		/// </summary>
		void SetBackSensitiveSessionInfo(SharedSensitiveSession sensitiveSession);

		void SetOpenIdAuthenticationInfo(SharedOpenIdAuthenticationInfo authenticationInfos);

        void SetOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration);

		/// <summary>
		/// The overload without arguments takes its data from the session itself; the other takes
		/// it from the given value.
		/// </summary>
		void SetSensitiveSession();

		void SetSensitiveSession(SharedSensitiveSession sensitiveSession);

		void ChangeUserLanguageCode(string languageCode);

		/// <summary>
		/// Determines whether the external credential is valid (last authentication didn't fail). Use <see cref="HasAuthentication(string,SharedClientAuthDefinitionType)"/> to check if the credential
		/// existed in current session at all.
		/// </summary>
		bool HasValidAuthentication(string instance, SharedClientAuthDefinitionType authType);

		/// <summary>
		/// Determines whether the external credential exists in the session.
		/// </summary>
		bool HasAuthentication(string instance, SharedClientAuthDefinitionType authType);

		/// <summary>
		/// Authentication info is keyed by instance name; null is returned when none exists.
		/// </summary>
		SharedConnectorAuthenticationInfo GetAuthenticationInfoOrNull(string instance);

		/// <summary>
		/// After an add, HasAuthentication returns true for that instance.
		/// </summary>
		void AddAuthentication(SharedConnectorAuthenticationInfo authenticationInfo);

		void RemoveAuthentication(string instance);
	}
}
