/*
 * Holds the ID, access and refresh token strings of an OpenID Connect exchange.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class OidcTokens
    {
        public string IdToken { get; set; }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
