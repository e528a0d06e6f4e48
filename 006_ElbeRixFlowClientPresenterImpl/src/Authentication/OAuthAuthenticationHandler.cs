/*
 * Runs an OAuth authorization-code login with a PKCE verifier and challenge. GetCode makes a
 * random state and verifier, validates the definition, and opens a browser on the built URL. It
 * then waits for the callback listener to deliver the redirect URL, and parses the code out of it.
 * ExchangeCode sends that code and the verifier to the server's token exchange service, and
 * Refresh sends a stored refresh token to the same service. Both server calls need a runtime
 * session from the state reader; without one they return an empty maybe.
 */
using ElbeRix.Flow.Client.Presenter.Impl.Network;
using System;
using System.Linq;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public class OAuthAuthenticationHandler
        : IAuthAuthenticationHandler<SharedConnectorAuthenticationInfo>
    {
        private readonly IApplicationStateReader _stateReader;
        /// <summary>
        /// Sent in the authorization URL and in every exchange and refresh request, so one handler
        /// instance always uses a single redirect target.
        /// </summary>
        private readonly string _redirectUri;

        public OAuthAuthenticationHandler(IApplicationStateReader stateReader, string redirectUri)
        {
            _stateReader = stateReader;
            _redirectUri = redirectUri;
        }

        /// <summary>
        /// GetCode has three outcomes. A code is exchanged at the server, an error string becomes
        /// an error result, and an empty maybe stays empty with no server call.
        /// </summary>
        public async Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>>
            Authenticate(IAuthenticationCallbackListener callbackListener,
            ClientAuthenticationDefinition authenticationDefinition)
        {
            var getCodeResult = await GetCode(callbackListener, authenticationDefinition);
            return await getCodeResult.Match(
                async result => await result.Match(
                    async data => await ExchangeCode(data, authenticationDefinition.ConnectorInstanceName,
                    authenticationDefinition.ConnectorInstanceId),
                    error => Task.FromResult(AuthenticationResultHelper.TryCreateWithError(error))),
                () => Task.FromResult<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>>(AuthenticationResultHelper.Empty()));
        }

        /// <summary>
        /// Only the refresh token from the stored auth info is sent, with the connector name and id
        /// from the definition; with no runtime session no request is made.
        /// </summary>
        public async Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>> 
            Refresh(RefreshAuthentication<SharedConnectorAuthenticationInfo> refreshAuthenticationInfo)
        {
            return await _stateReader.ReadRuntimeSession().Match(async session =>
            {
                var request = new SharedExternalRefreshExchangeRequest
                {
                    ConnectorInstanceName = refreshAuthenticationInfo.AuthenticationDefinition.ConnectorInstanceName,
                    ConnectorInstanceId = refreshAuthenticationInfo.AuthenticationDefinition.ConnectorInstanceId,
                    RedirectUri = _redirectUri,
                    RefreshToken = refreshAuthenticationInfo.AuthenticationInfo.Refresh
                };

                var serverResponse = await session.CreateRemoteExternalTokenExchangeService()
                    .RefreshToken(request);

                return ToResult(serverResponse, session.FlowSession.Translations);
            }, () => Task.FromResult<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>>(AuthenticationResultHelper.Empty()));
        }

        /// <summary>
        /// The verifier is an empty string when the definition turned the code challenge off, and
        /// it is sent as such.
        /// </summary>
        private async Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>> 
            ExchangeCode(AuthenticationResponseData authentication, string connectorInstanceName, Guid? connectorInstanceId)
        {
            return await _stateReader.ReadRuntimeSession().Match(async session =>
            {
                var request = new SharedExternalAuthenticationExchangeRequest
                {
                    ConnectorInstanceName = connectorInstanceName,
                    ConnectorInstanceId = connectorInstanceId,
                    Code = authentication.Code,
                    RedirectUri = _redirectUri,
                    Verifier = authentication.Verifier
                };

                var serverResponse = await session.CreateRemoteExternalTokenExchangeService()
                    .ExchangeCode(request);

                return ToResult(serverResponse, session.FlowSession.Translations);
                
            }, () => Task.FromResult<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>>(AuthenticationResultHelper.Empty()));

        }

        /// <summary>
        /// A fresh state is made on each call (a GUID in format N, so 32 hex digits with no
        /// hyphens), along with a fresh verifier, so a retried login reuses neither.
        /// </summary>
        private async Task<IMaybe<Either<AuthenticationResponseData, string>>> 
            GetCode(IAuthenticationCallbackListener callbackListener, ClientAuthenticationDefinition authenticationDefinition)
        {
            var state = Guid.NewGuid().ToString("N");
            var verifier = GetChallengeVerifier();
            var challenge = GetChallenge(verifier);

            var authErrors = AuthenticationUrlBuilder.ValidateAuthDefinition(authenticationDefinition);
            // Validation errors stop the flow before a browser opens. They are joined one per line
            // under a heading, so errors A and B give "Errors:\nA\nB".
            if (authErrors.Any())
            {
                return AuthenticationResponseHelper.Create("Errors:\n"+ string.Join("\n", authErrors)).ToSome();
            }

            var callbackResponse = await GetCallbackResponse(callbackListener, authenticationDefinition, state, challenge);

            // A successful callback with a redirect URL is parsed against the state sent. The
            // verifier goes forward only when the definition asks for a code challenge.
            if (callbackResponse.Success && callbackResponse.Response.TryGetValue(out var response))
            {
                return GetCodeFromResponse(response, state, authenticationDefinition.PerformCodeChallenge ? verifier : string.Empty);
            }

            // A failed callback that still carries text becomes an error, for example the message
            // given when no URL could be built.
            if (!callbackResponse.Success && callbackResponse.Response.TryGetValue(out var responseValue))
            {
                return AuthenticationResponseHelper.Create(responseValue).ToSome();
            }

            // Every other case gives an empty maybe, which Authenticate passes on as an empty
            // result.
            return Actually.No<Either<AuthenticationResponseData, string>>();

        }

        /// <summary>
        /// The response must be an absolute URI, since new Uri throws otherwise. For
        /// "...?code=abc&amp;state=S", where S is the state sent, the result holds code abc and the
        /// verifier.
        /// </summary>
        private IMaybe<Either<AuthenticationResponseData, string>> GetCodeFromResponse(string response, string state, string verifier)
        {
            var queryParams = HttpUtility.ParseQueryString(new Uri(response).Query);
            // An error key or a missing code gives the provider's error_description if present,
            // else a generic message.
            if (queryParams.AllKeys.Contains("error") || !queryParams.AllKeys.Contains("code"))
            {
                if (queryParams.AllKeys.Contains("error_description"))
                {
                    return AuthenticationResponseHelper.Create(queryParams.Get("error_description")).ToSome();
                }
                return AuthenticationResponseHelper.Create("Something went wrong, invalid response from login").ToSome();
            }
            // The state is checked only after the code, and a missing or different state rejects a
            // redirect that was not produced for this request.
            if (!queryParams.AllKeys.Contains("state") || !queryParams.Get("state").Equals(state))
            {
                return AuthenticationResponseHelper.Create("Invalid response from login").ToSome();
            }

            return AuthenticationResponseHelper.Create(queryParams.Get("code"), verifier).ToSome();
        }

        /// <summary>
        /// 32 random bytes from a cryptographic generator encode to 44 Base64 characters with one
        /// '=' of padding. Trimming it and swapping + and / for - and _ gives a 43-character
        /// base64url string.
        /// </summary>
        private string GetChallengeVerifier()
        {
            var random = RandomNumberGenerator.Create();
            var bytes = new byte[32];
            random.GetBytes(bytes);
#pragma warning disable MA0110 // Use the class Convert to encode.
#pragma warning disable MA0062 // Convert char literals to strings

            return System.Convert.ToBase64String(bytes).TrimEnd('=')
                    .Replace('+', '-')
                    .Replace('/', '_');
#pragma warning restore MA0062 // Convert char literals to strings
#pragma warning restore MA0110 // Use the class Convert to encode.
        }

        /// <summary>
        /// The SHA-256 hash of the verifier's UTF-8 bytes is 32 bytes, so the same base64url step
        /// gives 43 characters. This value goes into the URL, while the verifier itself is held
        /// back until the code exchange.
        /// </summary>
        private string GetChallenge(string verifier)
        {
            using var sha256 = SHA256.Create();
#pragma warning disable MA0110 // Use the class Convert to encode.
#pragma warning disable MA0062 // Convert char literals to strings
            return System.Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(verifier))).TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
#pragma warning restore MA0062 // Convert char literals to strings
#pragma warning restore MA0110 // Use the class Convert to encode.
        }

        private Task<CallbackResponse> GetCallbackResponse(IAuthenticationCallbackListener callbackListener, ClientAuthenticationDefinition authenticationDefinition, string state, string challenge)
        {
            // With no URL, an already finished response is returned, with Success left false and a
            // message, and GetCode turns it into an error.
            return AuthenticationUrlBuilder.BuildUrl(authenticationDefinition, state, this._redirectUri, challenge).Match(
                url =>
                {
                    var task = new TaskCompletionSource<CallbackResponse>();
                    // The callback is set before the browser opens, so it is in place by the time
                    // a redirect can come back. The returned task finishes only when the callback
                    // fires.
                    callbackListener.Callback = Actually.Yes<Action<AuthenticationCallbackResult>>((AuthenticationCallbackResult result) =>
                    {
                        var response = new CallbackResponse
                        {
                            Success = !result.Cancelled
                        };
                        // Only non-empty text is stored as the response.
                        if (!string.IsNullOrEmpty(result.Response))
                        {
                            response.Response = result.Response.ToSome();
                        }
                        // TrySetResult ignores later calls of the same callback instead of
                        // throwing, so only the first result counts.
                        task.TrySetResult(response);
                    });

                    callbackListener.OpenBrowser(new OpenUrlInfo(url, authenticationDefinition.UsePrivateSession));

                    return task.Task;
                },
                () => Task.FromResult(new CallbackResponse { Response =
                    $"Failed to build authentication url.".ToSome(),
                }));
        }

        /// <summary>
        /// Success wraps the server's auth info. An unhandled server exception surfaces its detail
        /// text directly, and any other failure reason becomes a user message built with the
        /// session's translations.
        /// </summary>
        private IMaybe<Either<SharedConnectorAuthenticationInfo, string>> ToResult(
            FlowServerResponse<SharedConnectorAuthenticationInfo> response, ElbeRix.Flow.Strings.Translations translations)
        {
            if (response.IsSuccess)
            {
                return AuthenticationResultHelper.TryCreateWithResult(response.Result);
            }

            if (response.Failure.Reason == Communication.Failures.FlowServerFailureReason.UnhandledExceptionOnServer)
            {
                return AuthenticationResultHelper.TryCreateWithError(response.Failure.DetailText);
            }
            
            return AuthenticationResultHelper.TryCreateWithError(response.Failure.ToUserMessageException(translations).Message);
        }
    }
}
