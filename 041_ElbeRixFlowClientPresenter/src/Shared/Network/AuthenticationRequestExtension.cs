/*
 * Sets the Authorization header of an outgoing request from whatever credentials the provider
 * currently returns; when it returns none, the header is left as it is.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public static class AuthenticationRequestExtension
    {
        public static void SetRequestAuthentication(this HttpRequestMessage request,
            IHttpAuthenticationProvider authenticationProvider)
        {
            authenticationProvider.GetAuthentication().IfSome(token =>
            {
                // Bearer credentials become "Bearer" plus the token; basic credentials become
                // "Basic" plus the base64 of the UTF-8 text user:pass.
                token.Switch(
                    bearer => SetTokenAuthentication(request, bearer),
                    basic => SetBasicAuthentication(request, basic)
                );
            });
        }

        private static void SetBasicAuthentication(HttpRequestMessage request, BasicAuthenticationCredentials credentials)
        {
            // For user "a" and password "b", the bytes of "a:b" encode to "YTpi".
            var authenticationBytes = Encoding.UTF8.GetBytes($"{credentials.User}:{credentials.Pass}");
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                System.Convert.ToBase64String(authenticationBytes));
        }

        private static void SetTokenAuthentication(HttpRequestMessage request, BearerToken credentials)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", credentials.Token);
        }
    }
}
