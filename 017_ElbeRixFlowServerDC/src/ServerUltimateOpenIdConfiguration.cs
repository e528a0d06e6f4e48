/*
 * Holds the settings for an OpenID sign-in configuration: authority URL, client id, scope and
 * authentication flow. It also holds four switches that turn off single validation checks, the
 * claim key for the user name, flags for domain exclusion, activation, password login and
 * ephemeral browser sessions, extra query parameters and a clock skew. The two methods convert to
 * and from SharedUltimateOpenIdConfiguration by copying the same fifteen properties one by one, so
 * a round trip gives back the same values. No value is validated or given a default on either
 * side.
 */
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerUltimateOpenIdConfiguration
	{
		public string AuthorityUrl { get; set; }
		public string ClientId { get; set; }
		public string Scope { get; set; }
		public AuthenticationFlow AuthenticationFlow { get; set; }
		public bool DoNotRequireAuthorizationCodeHash { get; set; }
		public bool DoNotRequireAccessTokenHash { get; set; }
		public bool DoNotValidateDiscoveryEndpoints { get; set; }
		public bool DoNotValidateIssuerName { get; set; }
		public string UserNameClaimsKey { get; set; }
		public bool ExcludeDomain { get; set; }
		public bool IsActive { get; set; }
		public bool AllowUserPasswordLogin { get; set; }
		public string ExtraQueryParams { get; set; }
		public int ClockSkew { get; set; }
		public bool EphemeralBrowserSession { get; set; }

		/// <summary>
		/// A property added to this class must also be added here and in
		/// ToServerUltimateOpenIdConfiguration, or it is lost when moving to or from the shared
		/// form.
		/// </summary>
		public SharedUltimateOpenIdConfiguration ToSharedUltimateOpenIdConfiguration()
		{
			return new SharedUltimateOpenIdConfiguration()
			{
				AuthorityUrl = this.AuthorityUrl,
				ClientId = this.ClientId,
				Scope = this.Scope,
				AuthenticationFlow = AuthenticationFlow,
				DoNotRequireAuthorizationCodeHash = this.DoNotRequireAuthorizationCodeHash,
				DoNotRequireAccessTokenHash = this.DoNotRequireAccessTokenHash,
				DoNotValidateDiscoveryEndpoints = this.DoNotValidateDiscoveryEndpoints,
				DoNotValidateIssuerName = this.DoNotValidateIssuerName,
				UserNameClaimsKey = this.UserNameClaimsKey,
				ExcludeDomain = this.ExcludeDomain,
				IsActive = this.IsActive,
				AllowUserPasswordLogin = this.AllowUserPasswordLogin,
				ExtraQueryParams = this.ExtraQueryParams,
				ClockSkew = this.ClockSkew,
				EphemeralBrowserSession = this.EphemeralBrowserSession
			};
		}

		/// <summary>
		/// A null argument throws NullReferenceException on the first property read.
		/// </summary>
		public static ServerUltimateOpenIdConfiguration ToServerUltimateOpenIdConfiguration(SharedUltimateOpenIdConfiguration sharedUltimateOpenIdConfiguration)
		{
			return new ServerUltimateOpenIdConfiguration()
			{
				AuthorityUrl = sharedUltimateOpenIdConfiguration.AuthorityUrl,
				ClientId = sharedUltimateOpenIdConfiguration.ClientId,
				Scope = sharedUltimateOpenIdConfiguration.Scope,
				AuthenticationFlow = sharedUltimateOpenIdConfiguration.AuthenticationFlow,
				DoNotRequireAuthorizationCodeHash = sharedUltimateOpenIdConfiguration.DoNotRequireAuthorizationCodeHash,
				DoNotRequireAccessTokenHash = sharedUltimateOpenIdConfiguration.DoNotRequireAccessTokenHash,
				DoNotValidateDiscoveryEndpoints = sharedUltimateOpenIdConfiguration.DoNotValidateDiscoveryEndpoints,
				DoNotValidateIssuerName = sharedUltimateOpenIdConfiguration.DoNotValidateIssuerName,
				UserNameClaimsKey = sharedUltimateOpenIdConfiguration.UserNameClaimsKey,
				ExcludeDomain = sharedUltimateOpenIdConfiguration.ExcludeDomain,
				IsActive = sharedUltimateOpenIdConfiguration.IsActive,
				AllowUserPasswordLogin = sharedUltimateOpenIdConfiguration.AllowUserPasswordLogin,
				ExtraQueryParams = sharedUltimateOpenIdConfiguration.ExtraQueryParams,
				ClockSkew = sharedUltimateOpenIdConfiguration.ClockSkew,
				EphemeralBrowserSession = sharedUltimateOpenIdConfiguration.EphemeralBrowserSession
			};
		}
	}
}
