/*
 * Carries the three OpenID Connect token strings together with a username, a language and the
 * user's shared external credentials.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Server.Communication.Authentication;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class OpenIdUserData
    {
        public string IdToken { get; set; }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public string Language { get; set; }

        public string Username { get; set; }

        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
