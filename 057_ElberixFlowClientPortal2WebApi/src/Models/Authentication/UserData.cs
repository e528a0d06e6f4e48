/*
 * Extends UserDataBase's UserName with a password, language, bearer token and shared external
 * credentials for authentication calls.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Server.Communication.Authentication;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class UserData : UserDataBase
    {
        public string Password { get; set; }

        public string Language { get; set; }

        public string BearerToken { get; set; }

        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
