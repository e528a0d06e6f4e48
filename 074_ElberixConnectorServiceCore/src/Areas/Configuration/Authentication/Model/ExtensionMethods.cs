/*
 * Turns shared authentication settings into the request parts that token requests and HTTP clients
 * need: form-encoded bodies for OAuth2 token endpoints, and Basic authorization header values. The
 * password and Basic helpers accept optional override credentials. An override that is null, empty
 * or whitespace falls back to the stored value.
 */
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Model;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

public static class ExtensionMethods
{
    public static FormUrlEncodedContent ToFormUrlEncodedContent(this ClientCredentials clientCredentials)
    {
        // The keys follow the OAuth2 token endpoint form fields. FormUrlEncodedContent
        // percent-encodes every key and value and sends them as application/x-www-form-urlencoded.
        var values = new Dictionary<string, string>
        {
            {"grant_type", clientCredentials.GrantType},
            {"client_id", clientCredentials.ClientId},
            {"client_secret", clientCredentials.ClientSecret},
            {"scope", clientCredentials.Scope}
        };
        return new FormUrlEncodedContent(values);
    }

    /// <summary>
    /// Each override is checked on its own, so a caller can replace only the user name and keep the
    /// stored password.
    /// </summary>
    public static FormUrlEncodedContent ToFormUrlEncodedContent(this PasswordCredentials passwordCredentials, string? overrideUsername = null, string? overridePassword = null)
    {
        var values = new Dictionary<string, string>
        {
            {"grant_type", passwordCredentials.GrantType},
            {"username", !string.IsNullOrWhiteSpace(overrideUsername) ? overrideUsername : passwordCredentials.Username},
            {"password", !string.IsNullOrWhiteSpace(overridePassword) ? overridePassword : passwordCredentials.Password},
            {"scope", passwordCredentials.Scope},
            {"client_id", passwordCredentials.ClientId},
            {"client_secret", passwordCredentials.ClientSecret}
        };
        return new FormUrlEncodedContent(values);
    }

    /// <summary>
    /// Joins the user name and password with a colon, UTF-8 encodes the result and converts it to
    /// Base64. For example, user "u" and password "p" give "u:p" and the value "Basic dTpw".
    /// </summary>
    public static string GetHeaderValue(this Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication basicAuthentication, string? overrideUsername = null, string? overridePassword = null)
        => $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes((string.IsNullOrWhiteSpace(overrideUsername) ? basicAuthentication.Username : overrideUsername) + ":" + (string.IsNullOrWhiteSpace(overridePassword) ? basicAuthentication.Password : overridePassword)))}";

    /// <summary>
    /// Parses the string from GetHeaderValue into the scheme "Basic" plus the Base64 parameter, for
    /// use on HttpClient headers.
    /// </summary>
    public static AuthenticationHeaderValue AuthenticationHeaderValue(this Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication basicAuthentication, string? overrideUsername = null, string? overridePassword = null)
        => System.Net.Http.Headers.AuthenticationHeaderValue.Parse(GetHeaderValue(basicAuthentication, overrideUsername, overridePassword));
}
