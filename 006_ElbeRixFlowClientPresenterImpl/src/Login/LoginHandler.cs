/*
 * Runs an OIDC login against an installation's URL and maps the outcome to the client core's login
 * result. A successful OIDC result becomes a token state bound to that installation. A failure
 * becomes a login-kind operation failure: a user cancellation is reported as a known
 * cancelled-interaction reason, and anything else as a server-reported error carrying the OIDC
 * error message.
 */
using System.Threading;
using System.Threading.Tasks;
using Client.Core;
using Client.Core.Failures;
using Client.Core.Login;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login
{
    public class LoginHandler : ILoginHandler
    {
        private readonly OidcConfigurationProvider _configurationProvider;
        private readonly IOidcLoginHandler _loginHandler;

        public LoginHandler(OidcConfigurationProvider configurationProvider, IOidcLoginHandler loginHandler)
        {
            _configurationProvider = configurationProvider;
            _loginHandler = loginHandler;
        }

        public async Task<Result<TokenState, LoginError>> Login(Installation installation, CancellationToken cancellationToken)
        {
            // Only the installation URL goes to the OIDC handler, while the installation itself is
            // captured for the success mapping; failures are mapped without it.
            var loginResult = await _loginHandler.Login(installation.Url, cancellationToken)
                .Select(
                    s => OnSuccessLogin(s, installation),
                    OnFailureLogin);

            return loginResult;
        }


        private static Result<TokenState, LoginError> OnSuccessLogin(OidcLoginResult result,
            Installation installation)
        {
            // The raw token strings are wrapped in their typed token classes, and the expiration
            // is passed through unchanged.
            return new TokenState(installation, new AccessToken(result.AccessToken), new RefreshToken(result.RefreshToken),
                new IdentityToken(result.IdentityToken), result.AccessTokenExpiration).ToSuccess();
        }

        private static Result<TokenState, LoginError> OnFailureLogin(OidcLoginFailure failure)
        {
            var context = new OperationContext.Named(OperationKind.Login);
            FailureReason reason;
            // Both branches keep the OIDC error message as the failure message, but only the
            // non-cancelled case also wraps it as the single reported server error.
            if (!failure.Cancelled)
            {
                reason = new FailureReason.ServerReported(new[] { new ReportedError(failure.ErrorMessage) });
            }
            else
            {
                reason = new FailureReason.Known(KnownReasonKind.InteractionFlowCancelled);
            }

            return new LoginError.Failed(new OperationFailure(context,
                reason, failure.ErrorMessage));
        }
    }
}
