/*
 * Session details with the session and sitting keys as Guids, the login in User and the full name
 * in UserName. Culture, language code and access level are kept as text.
 */
using System;
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class Session
    {
        public Guid SessionKey { get; set; }

        public Guid SittingKey { get; set; }

        public string UserName { get; set; }

        public string User { get; set; }

        public string Culture { get; set; }

        public string LanguageCode { get; set; }

        public string AccessLevel { get; set; }
    }
}
