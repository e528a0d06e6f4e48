/*
 * Body for POST /login. It carries a user name, a password, a language, a bearer token, and a
 * collection of shared external credentials. All of these are plain settable properties with no
 * validation in this DTO.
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
    [Route("/login", "POST")]
    public class LoginRequest
    {
        public String UserName { get; set; }
        public String Password { get; set; }
        public String Language { get; set; }
        public String BearerToken { get; set; }
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
