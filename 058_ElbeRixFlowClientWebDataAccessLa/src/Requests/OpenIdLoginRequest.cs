/*
 * Body for POST /loginWithIdToken. It carries the OpenID ID, access and refresh tokens, together
 * with a user name, a language, and shared external credentials, mirroring LoginRequest but with
 * tokens in place of a password.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/loginWithIdToken", "POST")]
    public class OpenIdLoginRequest
    {
        public String IdToken { get; set; }
        public String AccessToken { get; set; }
        public String RefreshToken { get; set; }
        public String UserName { get; set; }
        public String Language { get; set; }
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
