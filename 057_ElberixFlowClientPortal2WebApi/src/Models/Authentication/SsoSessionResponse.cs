/*
 * Deserialization shapes for a single-sign-on session reply, a result/failure envelope. Its Result
 * holds the keys, user identity, culture, roles and custom properties, many of them as untyped
 * objects. MapToSession copies the fields the API keeps into a Session and parses the two key
 * strings into Guids.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class SsoSessionContainer
    {
        public string SessionKey { get; set; }

        public string SittingKey { get; set; }

        public string Login { get; set; }

        public string UserFullName { get; set; }

        public string Culture { get; set; }

        public string LanguageCode { get; set; }

        public object AllGlobalCustomProperties { get; set; }

        public object AllUserCustomProperties { get; set; }

        public List<object> PublicUserInformation { get; set; }

        public object UserOptions { get; set; }

        public List<object> SystemUsers { get; set; }

        public bool IsPublic { get; set; }

        public int AccessLevel { get; set; }

        public bool AdSynced { get; set; }

        public object AllRoleTrees { get; set; }

        public List<string> AllUserRoles { get; set; }

        public List<object> RoleTrees { get; set; }

        public List<string> Roles { get; set; }

        public List<CustomProperty> CustomProperties { get; set; }

        public List<CustomUserProperty> CustomUserProperties { get; set; }
    }

    public class SsoSessionResponse
    {
        public SsoSessionContainer Result { get; set; }

        public object Failure { get; set; }

        public bool IsSuccess { get; set; }

        public bool IsFailure { get; set; }

        /// <summary>
        /// Requires Result to be set and both keys to be Guid text. A null Result raises
        /// NullReferenceException, a null key ArgumentNullException and a malformed key
        /// FormatException. AccessLevel becomes its decimal string, so 3 becomes "3". A null or
        /// empty Culture becomes string.Empty, while LanguageCode is copied as is.
        /// </summary>
        public Session MapToSession()
        {
            return new Session
            {
                AccessLevel = Result.AccessLevel.ToString(),
                Culture = string.IsNullOrEmpty(Result.Culture) ? string.Empty : Result.Culture,
                LanguageCode = Result.LanguageCode,
                SessionKey = Guid.Parse(Result.SessionKey),
                SittingKey = Guid.Parse(Result.SittingKey),
                User = Result.Login,
                UserName = Result.UserFullName
            };
        }
    }
}
