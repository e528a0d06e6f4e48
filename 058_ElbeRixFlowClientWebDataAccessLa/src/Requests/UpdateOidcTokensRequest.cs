/*
 * Body for POST /updateOidcTokens, carrying the renewed OpenID ID, access and refresh tokens.
 */
using NServiceKit.ServiceHost;
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/updateOidcTokens", "POST")]
    public class UpdateOidcTokensRequest
    {
        public string IdToken { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
