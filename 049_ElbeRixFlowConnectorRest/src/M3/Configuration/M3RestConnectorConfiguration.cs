/*
 * Configuration model for an M3 REST connector. It holds the URL parts, error format, API version
 * and leading-zero option as user-configurable strings, plus Auth and Logging subsections. String
 * options become enums through properties that fall back to a default on unparseable text. Auth
 * settings cover basic, OAuth and user-forwarding options with design-time and runtime credentials
 * kept apart, and the OAuth classes build the form fields for token requests.
 * RequiresAuthentication reports whether the runtime credentials the chosen mode needs are
 * missing.
 */
namespace ElbeRix.Flow.Connector.Rest.M3.Configuration;

public class AuthSettings
{
    /// <summary>
    /// Each subsection starts as a fresh instance, so it can be read without a null check unless it
    /// is replaced with null.
    /// </summary>
    public SendM3UserSettings SendM3UserSettings { get; set; } = new SendM3UserSettings();

    public BasicSettings BasicSettings { get; set; } = new BasicSettings();

    public OAuthSettings OAuthSettings { get; set; } = new OAuthSettings();
}

public class BasicSettings
{
    public bool Enabled { get; set; }

    public string? DesignTimeUsername { get; set; }

    /// <summary>
    /// PasswordPropertyText masks the value when it is shown in a property grid.
    /// </summary>
    [PasswordPropertyText(true)]
    public string? DesignTimePassword { get; set; }

    public string? RuntimeUsername { get; set; }

    [PasswordPropertyText(true)]
    public string? RuntimePassword { get; set; }
}

public class DesignTimeOAuthSettings
{
    public string? GrantType { get; set; }

    public string? StaticToken { get; set; }

    public string? TokenEndpoint { get; set; }

    public string? Username { get; set; }

    [PasswordPropertyText(true)]
    public string? Password { get; set; }

    public string? ClientID { get; set; }

    [PasswordPropertyText(true)]
    public string? ClientSecret { get; set; }

    public string[]? Scopes { get; set; }

    /// <summary>
    /// Builds form fields for a password grant. Scopes are joined with spaces, and an absent list
    /// gives an empty scope, while null credentials stay as null values.
    /// </summary>
    public Dictionary<string, string> ToDictionaryForPasswordGrant()
    {
        return new Dictionary<string, string>
        {
            { "grant_type", "password" },
            { "username", Username },
            { "password", Password },
            { "scope", Scopes != null ? String.Join(" ", Scopes) : String.Empty },
            { "client_id", ClientID },
            { "client_secret", ClientSecret }
        };
    }
}

public class M3RestConnectorConfiguration : ConnectorConfiguration
{
    [UserConfigurable("BaseUrl", 1, "Url", false)]
    public string? BaseUrl { get; set; }

    [UserConfigurable("AdditionalUrl", 2, "Additional path", false)]
    public string? AdditionalPath { get; set; } = null;
    
    [UserConfigurable("ErrorResponseFormat", 3, "Force style for errors", true)]
    [AllowedValue("EmptyRecord", "Empty Record (default)")]
    [AllowedValue("NilRecord", "Nil Record")]
    public string ErrorResponseFormat { get; set; } = "EmptyRecord";

    public M3RestResponseOutput ErrorResponseFormatType
    {
        get
        {
            // Parsing ignores case, so emptyrecord also gives EmptyRecord, and text that fails to
            // parse falls back to EmptyRecord. As with any Enum.TryParse, a numeric string parses
            // even when no member has that value.
            if (!Enum.TryParse<M3RestResponseOutput>(ErrorResponseFormat, true, out var format))
            {
                return M3RestResponseOutput.EmptyRecord;
            }

            return format;
        }
    }

    [UserConfigurable("ApiVersion", 4, "API version", true)]
    [AllowedValue("V1", "Version 1 (default)")]
    [AllowedValue("V2", "Version 2 (preview)")]
    public string ApiVersion { get; set; } = "V1";

    public M3RestApiLevel ApiVersionType
    {
        get
        {
            // Same rule as above: a case-insensitive parse, with V1 as the fallback for
            // unparseable text.
            if (!Enum.TryParse<M3RestApiLevel>(ApiVersion, true, out var version))
            {
                return M3RestApiLevel.V1;
            }

            return version;
        }
    }

    [UserConfigurable("AllowLeadingZerosInDecimals", 5, "Allow leading zeros in Input", true)]
    [AllowedValue("No", "No")]
    [AllowedValue("Yes", "Yes")]
    public string AllowLeadingZerosInDecimals { get; set; } = "No";

    public override bool RequiresAuthentication
    {
        get
        {
            // The Auth section's AuthSettings starts as null, so a section that was never filled
            // in reports no authentication requirement.
            if (Auth?.AuthSettings == null)
            {
                return false;
            }
            // With OAuth enabled, only a password grant missing its runtime username or password
            // returns true; every other grant type returns false.
            if (Auth.AuthSettings.OAuthSettings.Enabled)
            {
                if (Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "password")
                {
                    if (String.IsNullOrWhiteSpace(Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.Username)
                         || String.IsNullOrWhiteSpace(Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.Password))
                    {
                        return true;
                    }
                }
                return false;
            }
            // Otherwise the basic runtime credentials decide, regardless of BasicSettings.Enabled:
            // e.g. RuntimeUsername set and RuntimePassword blank returns true.
            return String.IsNullOrWhiteSpace(Auth.AuthSettings.BasicSettings.RuntimeUsername)
             || String.IsNullOrWhiteSpace(Auth.AuthSettings.BasicSettings.RuntimePassword);
        }
    }

    [UserConfigurable("ElbeRix.Flow.Connector.Rest.M3.Configuration.M3RestConnectorConfigurationAuthSection, ElbeRix.Flow.Connector.Rest", 100, "Auth", false)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Subsection)]
    public M3RestConnectorConfigurationAuthSection Auth { get; set; } = new M3RestConnectorConfigurationAuthSection();

    [UserConfigurable("restConnectorLoggingConfiguration", 500, "Logging", false)]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Subsection)]
    public ConfigurationSubSection.RestConnectorLoggingConfiguration Logging { get; set; } = new ConfigurationSubSection.RestConnectorLoggingConfiguration();
}

public class M3RestConnectorConfigurationAuthSection : ConnectorConfigurationSubSection
{
    /// <summary>
    /// Starts as null despite the non-nullable type, which is why RequiresAuthentication checks it
    /// for null.
    /// </summary>
    [DisplayName("Setup auth")]
    [CustomEditor(typeof(AuthenticationEditor), "", "AuthSettings")]
    public AuthSettings AuthSettings { get; set; } = null!;
}

public class OAuthSettings
{
    public bool Enabled { get; set; }

    /// <summary>
    /// Both credential sets are created up front, so each can be read without a null check.
    /// </summary>
    public RunTimeOAuthSettings RunTimeOAuthSettings { get; set; } = new RunTimeOAuthSettings();

    public DesignTimeOAuthSettings DesignTimeOAuthSettings { get; set; } = new DesignTimeOAuthSettings();
}

public class RunTimeOAuthSettings
{
    public string? GrantType { get; set; }

    public string? TokenEndpoint { get; set; }

    public string? AuthUrl { get; set; }

    public string? RedirectUri { get; set; }

    public string? Username { get; set; }

    [PasswordPropertyText(true)]
    public string? Password { get; set; }

    public string? ClientID { get; set; }

    [PasswordPropertyText(true)]
    public string? ClientSecret { get; set; }

    public string? ExtraQueryParams { get; set; }

    public string[]? Scopes { get; set; }

    /// <summary>
    /// A non-blank override replaces the stored username or password; a blank or whitespace
    /// override falls back to the stored value.
    /// </summary>
    public Dictionary<string, string> ToDictionaryForPasswordGrant(string overrideUsername, string overridePassword)
    {
        return new Dictionary<string, string>
        {
            { "grant_type", "password" },
            { "username", !String.IsNullOrWhiteSpace(overrideUsername) ? overrideUsername : Username },
            { "password", !String.IsNullOrWhiteSpace(overridePassword) ? overridePassword : Password },
            { "scope", Scopes != null ? String.Join(" ", Scopes) : String.Empty },
            { "client_id", ClientID },
            { "client_secret", ClientSecret }
        };
    }

    /// <summary>
    /// Builds the settings for an authorization code flow. The client secret is encrypted by
    /// Crypto.EncryptStringAES with the SharedSecret1 shared secret before it goes into the
    /// dictionary. PerformCodeChallenge is written as True or False.
    /// </summary>
    public Dictionary<string, string> ToDictionaryForClientAuthenticationGrant()
    {
        return new Dictionary<string, string>
        {
            { "grant_type", "authorization_code" },
            { "oauth_token_url", TokenEndpoint },
            { "authority_url", AuthUrl },
            { "scope", Scopes != null ? String.Join(" ", Scopes) : String.Empty },
            { "client_id", ClientID },
            { "client_secret", Cryptography.Crypto.EncryptStringAES(ClientSecret, Cryptography.Crypto.GetSharedSecret(Cryptography.Crypto.SharedSecret.SharedSecret1)) },
            { "extra_query_params", ExtraQueryParams },
            { "perform_code_challenge", PerformCodeChallenge.ToString() }
        };
    }

    /// <summary>
    /// Defaults to true, so the dictionary carries True unless this is turned off.
    /// </summary>
    public bool PerformCodeChallenge { get; set; } = true;
}

public class SendM3UserSettings
{
    public bool SendM3UserEnabled { get; set; }

    public bool SendCurrentUser { get; set; }

    public bool SendUserProp { get; set; }

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string UserProp { get; set; } = string.Empty;
}
