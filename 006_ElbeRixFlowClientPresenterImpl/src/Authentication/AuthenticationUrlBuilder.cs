/*
 * Checks a client authentication definition and builds the authorization request URL for it.
 * ValidateAuthDefinition collects every problem as a message rather than stopping at the first,
 * and it rejects extra query parameters whose keys collide with the ones BuildUrl writes itself.
 * BuildUrl composes the query from the definition and the caller's state, redirect and challenge,
 * then appends the extra parameters.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public static class AuthenticationUrlBuilder
    {
        /// <summary>
        /// Compared against lower-cased keys, so "Client_ID" is rejected as well as "client_id".
        /// </summary>
        private static readonly List<string> BlockedParams = new List<string>
        {
            "client_id",
            "scope",
            "redirect_uri",
            "response_type",
            "state",
            "code_challenge",
            "code_challenge_method"
        };

        public static List<string> ValidateAuthDefinition(ClientAuthenticationDefinition authenticationDefinition)
        {
            var validationMessages = new List<string>();
            if (authenticationDefinition is null)
            {
                validationMessages.Add("Definition for authentication could not be resolved.");
                // Returns at once because the remaining checks read the definition's members.
                return validationMessages;
            }

            if (string.IsNullOrEmpty(authenticationDefinition.AuthorityUrl) ||
                Uri.TryCreate(authenticationDefinition.AuthorityUrl, UriKind.Absolute, out _) is false)
            {
                validationMessages.Add("Authority url is invalid or missing");
            }

            if (string.IsNullOrEmpty(authenticationDefinition.ClientId))
            {
                validationMessages.Add("Client ID is invalid or missing");
            }

            foreach (var carentExtraQueryParam in authenticationDefinition.ExtraQueryParams)
            {
                if (BlockedParams.Contains(carentExtraQueryParam.Key.ToLower()))
                {
                    validationMessages.Add(carentExtraQueryParam.Key.ToLower() +
                                           " cannot be used as an extra query param key");
                }
            }

            return validationMessages;
        }

        public static IMaybe<string> BuildUrl(ClientAuthenticationDefinition authenticationDefinition, string state, string redirect, string challenge)
        {
            // A blank state, redirect or challenge yields no URL, even when the definition does
            // not request a code challenge.
            if (string.IsNullOrWhiteSpace(state)) return No<string>();
            if (string.IsNullOrWhiteSpace(redirect)) return No<string>();
            if (string.IsNullOrWhiteSpace(challenge)) return No<string>();

            var authorityUri = new Uri(authenticationDefinition.AuthorityUrl);

            // GetLeftPart(UriPartial.Path) keeps scheme, host, port and path but drops any query
            // or fragment, so a query already on the authority URL is replaced rather than
            // extended.
            var url = authorityUri.GetLeftPart(UriPartial.Path) +
                      "?client_id=" + authenticationDefinition.ClientId +
                      "&redirect_uri=" + HttpUtility.UrlEncode(redirect) +
                      "&response_type=code&state=" + state;

            if (authenticationDefinition.PerformCodeChallenge)
            {
                // S256 is the method name sent to the server; the challenge value is passed on as
                // given.
                url += "&code_challenge=" + challenge + "&code_challenge_method=S256";
            }
            
            if (string.IsNullOrWhiteSpace(authenticationDefinition.Scopes) is false)
            {
                url += "&scope=" + authenticationDefinition.Scopes;
            }

            foreach (var extraQueryParam in authenticationDefinition.ExtraQueryParams)
            {
                url += "&" + extraQueryParam.Key + "=" + extraQueryParam.Value;
            }

            return new Uri(url).AbsoluteUri.ToSome();
        }
    }
}
