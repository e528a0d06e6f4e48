/*
 * Carries an authorization code and verifier that serialise to JSON as "code" and "verifier". The
 * helper wraps either that pair or an error message in an Either for callers to switch on.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public class AuthenticationResponseData
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("verifier")]
        public string Verifier { get; set; }
    }

    public static class AuthenticationResponseHelper
    {
        public static Either<AuthenticationResponseData, string> Create(string code, string verifier)
        {
            return new Either<AuthenticationResponseData, string>(
                new AuthenticationResponseData()
                {
                    Code = code,
                    Verifier = verifier
                });
        }

        public static Either<AuthenticationResponseData, string> Create(string error)
        {
            // A null error becomes "Unknown error", so the error side of the result never holds
            // null.
            return new Either<AuthenticationResponseData, string>(error ?? "Unknown error");
        }
        
    }
}
