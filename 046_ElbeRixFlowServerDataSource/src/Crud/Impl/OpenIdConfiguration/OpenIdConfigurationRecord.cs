using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.OpenIdConfiguration
{
    [Table("DBUltimateOpenIdConfiguration")]
    public class OpenIdConfigurationRecord
    {
        /// <summary>
        /// Defaulting Id to 1 means any record built with the parameterless constructor already
        /// carries the single fixed key that the source's saves use.
        /// </summary>
        public OpenIdConfigurationRecord()
        {
            Id = 1;
        }

        [PrimaryKey]
        public int Id { get; set; }
        public string AuthorityUrl { get; set; }
        public string ClientId { get; set; }
        public string Scope { get; set; }
        public AuthenticationFlow AuthenticationFlow { get; set; }
        public bool DonNotRequireAuthorizationCodeHash { get; set; }
        public bool DoNotRequireAccessTokenHash { get; set; }
        public bool DoNotValidateDiscoveryEndpoints { get; set; }
        public bool DoNotValidateIssuerName { get; set; }
        public string UserNameClaimsKey { get; set; }
        public bool IsActive { get; set; }
        public bool ExcludeDomain { get; set; }
        public bool AllowUserPasswordLogin { get; set; }
        public string ExtraQueryParams { get; set; }
        public int ClockSkew { get; set; }
        public bool EphemeralBrowserSession { get; set; }

        /// <summary>
        /// Id is set to 1 explicitly here as well, so the record handed to InsertOrReplace always
        /// names the same row, whatever the incoming configuration holds.
        /// </summary>
        public static OpenIdConfigurationRecord FromDomain(ServerUltimateOpenIdConfiguration configuration)
        {
            return new OpenIdConfigurationRecord
            {
                Id = 1,
                ClientId = configuration.ClientId,
                AuthorityUrl = configuration.AuthorityUrl, 
                Scope = configuration.Scope, 
                AuthenticationFlow = configuration.AuthenticationFlow, 
                DonNotRequireAuthorizationCodeHash = configuration.DoNotRequireAuthorizationCodeHash,
                DoNotRequireAccessTokenHash = configuration.DoNotRequireAccessTokenHash,
                DoNotValidateDiscoveryEndpoints = configuration.DoNotValidateDiscoveryEndpoints,
                DoNotValidateIssuerName = configuration.DoNotValidateIssuerName,
                UserNameClaimsKey = configuration.UserNameClaimsKey,
                IsActive = configuration.IsActive,
                ExcludeDomain = configuration.ExcludeDomain,
                AllowUserPasswordLogin = configuration.AllowUserPasswordLogin,
                ExtraQueryParams = configuration.ExtraQueryParams,
                ClockSkew = configuration.ClockSkew,
                EphemeralBrowserSession = configuration.EphemeralBrowserSession
            };
        }

        /// <summary>
        /// Id is not copied, so the returned object has no key; saving it again goes through
        /// FromDomain, which puts Id 1 back.
        /// </summary>
        public ServerUltimateOpenIdConfiguration ToDomain()
        {
            return new ServerUltimateOpenIdConfiguration
            {
                AuthorityUrl = AuthorityUrl,
                ClientId = ClientId,
                Scope = Scope,
                AuthenticationFlow = AuthenticationFlow,
                DoNotRequireAuthorizationCodeHash = DonNotRequireAuthorizationCodeHash,
                DoNotRequireAccessTokenHash = DoNotRequireAccessTokenHash,
                DoNotValidateDiscoveryEndpoints = DoNotValidateDiscoveryEndpoints,
                DoNotValidateIssuerName = DoNotValidateIssuerName,
                UserNameClaimsKey = UserNameClaimsKey,
                IsActive = IsActive,
                ExcludeDomain = ExcludeDomain,
                AllowUserPasswordLogin = AllowUserPasswordLogin,
                ExtraQueryParams = ExtraQueryParams,
                ClockSkew = ClockSkew,
                EphemeralBrowserSession = EphemeralBrowserSession
            };
        }
    }
}
